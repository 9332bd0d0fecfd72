// Stand-in for the standard assets' cross-platform input (not the real package): the joystick's
// axes are the stand-in engine's input axes, which the host sets.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) { return UnityEngine.Input.GetAxis(name); }
    }
}
