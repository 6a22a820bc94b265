// Stand-in for Plugin.DeviceOrientation: the orientation lock is a device state that the phone stand-in shows.
using Plugin.DeviceOrientation.Abstractions;

namespace Plugin.DeviceOrientation
{
    public static class CrossDeviceOrientation
    {
        public static DeviceOrientationState Current { get; } = new DeviceOrientationState();
    }

    public class DeviceOrientationState
    {
        /// <summary>The locked orientation, or null while the screen turns freely.</summary>
        public DeviceOrientations? LockedOrientation { get; private set; }

        public void LockOrientation(DeviceOrientations orientation) { LockedOrientation = orientation; }
        public void UnlockOrientation() { LockedOrientation = null; }
    }
}

namespace Plugin.DeviceOrientation.Abstractions
{
    public enum DeviceOrientations { Undefined, Landscape, Portrait, LandscapeFlipped, PortraitFlipped }
}
