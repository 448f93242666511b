// Stand-in for the Oculus headset plugin (a device, not rebuilt): plain values the scripts read and
// set. No headset is present here unless a caller sets hmdPresent.
public static class OVRPlugin
{
    public static bool hmdPresent = false;
    public static int cpuLevel;
    public static int gpuLevel;
}
