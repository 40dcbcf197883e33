// Replaces the Java class android.content.pm.PackageManager: the launch intent of a package.
namespace android.content.pm
{
    public class PackageManager
    {
        public Intent getLaunchIntentForPackage(string packageName)
        {
            return new Intent(packageName);
        }
    }
}
