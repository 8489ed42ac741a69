/*
 * Holds the application object: Awake stores it as the static instance and adds both modules,
 * which GetModule then finds on it by type.
 */
using UnityEngine;
public class BaseApplication : MonoBehaviour
{
    private static BaseApplication instance;
    public CameraManager CameraMgr = new CameraManager();

    private void Awake()
    {
        instance = this;
        gameObject.AddComponent<MobilityModule>();
        gameObject.AddComponent<SimulationModuleV2>();
    }

    public static BaseApplication GetInstance()
    {
        return instance;
    }

    public static bool GetModule<T>(out T module) where T : Component
    {
        // This throws NullReferenceException if no BaseApplication has woken yet.
        module = instance.GetComponent<T>();
        return module != null;
    }
}

public class CameraManager
{
    // False while the renderer moves the camera.
    public bool alignmentCompleted = true;
}
