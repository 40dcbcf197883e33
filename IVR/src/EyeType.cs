/*
 * Names the two eyes; IVRStruct indexes its eye textures by these values.
 */
namespace IVR
{
    public enum EyeType
    {
        LEFT_EYE = 0,
        RIGHT_EYE = 1,
    }
}
