/*
 * Computes, once at startup, a PlatformPerformanceIndex that other components read through
 * performanceIndex. Awake keeps a single instance across scene loads and runs the check on it. On
 * Android, the check compares screen size, CPU count and memory against AESystemSpecs thresholds.
 * Every other platform gets optimal. OnGUI can overlay the result together with raw SystemInfo
 * values for debugging.
 */
using UnityEngine;

//Central clas to determine the performance mode we're running in
//We're laying the responsibility of setting the Normal or Low mode solely in this watchdog
//All other classes should only read it

public class PlatformPerformanceWatchdog : MonoBehaviour
{
    public bool DrawDebugInfo = false;
    private PlatformPerformanceIndex _performanceIndex;

    public PlatformPerformanceIndex performanceIndex
    {
        get { return _performanceIndex; }
    }

    void Awake()
    {
        // If another watchdog already exists, this object is destroyed. It never runs the check,
        // so its index keeps the enum default.
        if (FindObjectsOfType(typeof(PlatformPerformanceWatchdog)).Length > 1)
        {
            Destroy(gameObject);
        }


        else
        {
            DontDestroyOnLoad(gameObject);
            ValidatePlatformSupport();
        }
        
    }

    void ValidatePlatformSupport()
    {
        int screenWidth = Screen.width;
        int screenHeight = Screen.height;

        // Swaps to landscape so that width is always the longer side; a 720x1280 portrait screen
        // is compared as 1280x720.
        if (screenWidth < screenHeight)
        {
            screenWidth = Screen.height;
            screenHeight = Screen.width;
        }

        // A screen that is too small on Android ends the check here, before any hardware test.
        if (Application.platform == RuntimePlatform.Android && (screenWidth < AESystemSpecs.minSupportWidth || screenHeight < AESystemSpecs.minSupportHeight))
        {
            _performanceIndex = PlatformPerformanceIndex.insufficientScreenRes;
            return;
        }

        _performanceIndex = PlatformPerformanceIndex.optimal;

        if (Application.platform == RuntimePlatform.Android)
        {
            // Total memory adds system and graphics memory, for example 3000 + 512 = 3512. The
            // checks run in order: a negative reading gives optimal, then a low CPU count or low
            // total gives insufficientHardware, then a total below the fallback threshold gives
            // fallbackRequired.
            var systemMemorySize = UnityEngine.SystemInfo.systemMemorySize + UnityEngine.SystemInfo.graphicsMemorySize;
            if (UnityEngine.SystemInfo.systemMemorySize < 0)
            {
                BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Optimal because of negative memory (" + UnityEngine.SystemInfo.systemMemorySize + ")");
                _performanceIndex = PlatformPerformanceIndex.optimal;
            }
            else if (UnityEngine.SystemInfo.graphicsMemorySize < 0)
            {
                BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Optimal because of negative GPU (" + UnityEngine.SystemInfo.graphicsMemorySize + ")");
                _performanceIndex = PlatformPerformanceIndex.optimal;
            }
            else if (UnityEngine.SystemInfo.processorCount < AESystemSpecs.androidMinCPUCount || systemMemorySize < AESystemSpecs.androidMinTotalMemory)
            {
                BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Not supported because of processor or memory or gpu (Total memory: " + systemMemorySize + ", Cpu count: " + UnityEngine.SystemInfo.processorCount + ")");
                _performanceIndex = PlatformPerformanceIndex.insufficientHardware;
            }
            else if (systemMemorySize < AESystemSpecs.androidFallbackTotalMemory)
            {
                BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Supported but low specs");
                _performanceIndex = PlatformPerformanceIndex.fallbackRequired;
            }
        }
    }

    void OnGUI()
    {
        if (!DalneRix.Instance.debugMaster.ShowOnGUI)
        {
            return;
        }

        if (DrawDebugInfo)
        {
            // A very low depth draws this label above the other OnGUI content; the label sits in
            // the bottom-right third of the screen.
            GUI.depth = -100000;

            GUI.Label(new Rect(Screen.width*0.666f, Screen.height*0.666f, Screen.width*0.333f, Screen.height*0.333f),

            "Performance Index: " + _performanceIndex.ToString() + "\n\nsystemMemorySize: " + UnityEngine.SystemInfo.systemMemorySize + "\nprocessorCount: " + UnityEngine.SystemInfo.processorCount + "\ngraphicsMemorySize: " + UnityEngine.SystemInfo.graphicsMemorySize + "\ngraphicsShaderLevel: " + UnityEngine.SystemInfo.graphicsShaderLevel + "\ngraphicsDeviceName: " + UnityEngine.SystemInfo.graphicsDeviceName + "\ngraphicsDeviceVendor: " + UnityEngine.SystemInfo.graphicsDeviceVendor + "\ngraphicsDeviceVersion: " + UnityEngine.SystemInfo.graphicsDeviceVersion);
        }
    }
}
