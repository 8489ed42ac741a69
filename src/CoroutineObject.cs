using UnityEngine;
/// <summary>
/// Shared behaviour that runs coroutines for objects that may be disabled; made on first use.
/// </summary>
public class CoroutineObject : MonoBehaviour
{
    private static CoroutineObject instance;

    public static CoroutineObject GetInstance()
    {
        if (instance == null)
            instance = new GameObject("CoroutineObject").AddComponent<CoroutineObject>();
        return instance;
    }
}
