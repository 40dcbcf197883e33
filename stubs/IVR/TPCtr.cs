// Stand-in for the touchpad's Java controller com.nortavio.vr.toolkit.TPCtr: no touchpad here, so it sends no gestures (IVRTouchPad reads keys).
namespace IVR
{
    [UnityEngine.JavaClass("com.nortavio.vr.toolkit.TPCtr")]
    public class TPCtr
    {
        public TPCtr(object activity) { }
    }
}
