using UnityEngine;
/// <summary>
/// The application object the engine starts: it keeps the instance and holds the modules as
/// components of its own object.
/// </summary>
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
        module = instance.GetComponent<T>();
        return module != null;
    }
}

public class CameraManager
{
    // True while the camera is not moving; the camera belongs to the renderer, which moves it.
    public bool alignmentCompleted = true;
}
