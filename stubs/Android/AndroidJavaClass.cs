// Stand-in for Unity's AndroidJavaClass: a Java class, here the C# replacement registered under its name; CallStatic/GetStatic reach its static members.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(JavaClassAttribute.Find(className), null)
        {
        }
    }
}
