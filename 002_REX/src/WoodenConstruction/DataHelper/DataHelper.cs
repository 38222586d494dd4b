/*
 * Gives the Wooden Construction tool its folder locations by passing one fixed subfolder name to
 * the shared special-folders helper. Every working path and every relative-path lookup is
 * therefore resolved under that same subfolder of the common folder.
 */
namespace REX.WoodenConstruction.DataHelper
{
    public static class DataHelper
    {
        #region Revit Paths

        public static string CommonFolderPath
        {
            get { return CommonControls.SpecialFolders.SpecialFoldersHelper.CommonFolderPath; }
        }

        public static string WorkingFolderName
        {
            // The verbatim string keeps the backslash as a literal separator between the two
            // folder levels.
            get { return @"Tordelix\Wooden Construction"; }
        }

        public static string WorkingFolderPath
        {
            get { return CommonControls.SpecialFolders.SpecialFoldersHelper.WorkingFolderPath(WorkingFolderName); }
        }

        #endregion

        #region Edge Paths

        public static string GetPathInRelationToCommonFolder(string path)
        {
            return CommonControls.SpecialFolders.SpecialFoldersHelper.GetPathInRelationToCommonFolder(path);
        }

        public static string GetPathInRelationToWorkingFolder(string path)
        {
            return CommonControls.SpecialFolders.SpecialFoldersHelper.GetPathInRelationToWorkingFolder(WorkingFolderName, path);
        }

        #endregion
    }
}
