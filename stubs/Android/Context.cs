// Replaces the Java class android.content.Context: the application's context (getApplicationContext, getPackageManager).
using android.content.pm;

namespace android.content
{
    public class Context
    {
        static readonly Context application = new Context();

        public Context getApplicationContext()
        {
            return application;
        }

        public PackageManager getPackageManager()
        {
            return new PackageManager();
        }
    }
}
