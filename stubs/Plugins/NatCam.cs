// Stand-in for the NatCam camera plug-in (NatCamU.Core): the device camera is not here, so play
// and pause only keep their state; and its array helper (NatCamU.Core.Utilities).
using System;

namespace NatCamU.Core {
    public static class NatCam {
        public static bool IsPlaying { get; private set; }
        public static void Play() => IsPlaying = true;
        public static void Pause() => IsPlaying = false;
    }
}

namespace NatCamU.Core.Utilities {
    public static class NatCamUtilities {
        public static void ForEach<T>(this T[] array, Action<T> action) {
            foreach (var e in array) action(e);
        }
    }
}
