/*
 * Points the configuration file path at application.conf, resolved relative to the working folder
 * through DataHelper; instances and overrides reuse the same static path.
 */
using CommonControls.Configuration;
using REX.WoodenConstruction.DataHelper;

namespace REX.WoodenConstruction.Configuration
{
    public abstract class AppSettings : CommonAppSettings	
    {
        protected AppSettings() { }
        ~AppSettings() { }
        public static string GetDefaultConfPath()
        {
            return DataHelper.DataHelper.GetPathInRelationToWorkingFolder("application.conf");
        }

        public override string GetConfPath()
        {
            return GetDefaultConfPath();
        }
    }
}
