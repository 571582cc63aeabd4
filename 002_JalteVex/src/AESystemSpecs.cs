using UnityEngine;

/// <summary>
/// Global values for frame rate, resolution bounds and Android minimum hardware. They are static
/// mutable fields, so any code can change them at runtime.
/// </summary>
public static class AESystemSpecs
{
	/// <summary>
	/// Target frame rate for the game. Low target for low end mobile devices.
	/// </summary>
	public static int targetFrameRate = 30;

	/// <summary>
	/// The min support width & min support height define the lowest possible resolution we support.
	/// Anything lower is incompatible with the game.
	/// The target width & target height define the target resolution.
	/// The max target width & max target height define the maximum allowed resolution.
	/// </summary>
	public static int minSupportWidth = 800;
	/// <summary>
	/// The intended order is support minimum at or below the target minimum, which is at or below
	/// the target maximum. For example, 800x480, then 960x540, then 1280x720, all with roughly the
	/// same wide aspect ratio.
	/// </summary>
	public static int minSupportHeight = 480;
	public static int minTargetWidth = 960;
	public static int minTargetHeight = 540;
	public static int maxTargetWidth = 1280;
	public static int maxTargetHeight = 720;

	/// <summary>
	/// Android specific min specs to meet in order to be compatible with the game.
	/// Available processing cores
	/// systemMemorySize
	/// gpuMemorySize
	/// totalPhysicalMemory (http://docs.unity3d.com/ScriptReference/SystemInfo-systemMemorySize.html)
	/// </summary>
	public static int androidMinCPUCount = 2;
	/// <summary>
	/// Memory values are in megabytes, the unit SystemInfo reports memory sizes in.
	/// </summary>
	public static int androidMinTotalMemory = 576;
	public static int androidMinGPUMemory = 56;
	public static int androidMinMemory = 512;
	/// <summary>
	/// Fallback total memory of 896 MB, used when a device's reported value cannot be relied on.
	/// </summary>
	public static int androidFallbackTotalMemory = 896;
}
