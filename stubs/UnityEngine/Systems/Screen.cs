// Part of the stand-in for the Unity engine: Screen, SystemInfo and SleepTimeout of the stand-in device.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        // The stand-in device's screen: 1280 x 720 pixels, landscape.
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
    }
}
