using System;
using System.IO;

namespace CommonControls.SpecialFolders
{
    /// <summary>
    /// Paths of the folder shared by all users (Public Documents) and of the application folders under it
    /// </summary>
    public static class SpecialFoldersHelper
    {
        public static string CommonFolderPath
        {
            get { return Environment.GetFolderPath((Environment.SpecialFolder)SpecialFolderEx.CommonDocuments); }
        }

        public static string WorkingFolderPath(string workingFolderName)
        {
            return GetPathInRelationToCommonFolder(workingFolderName);
        }

        public static string GetPathInRelationToCommonFolder(string path)
        {
            return Path.Combine(CommonFolderPath, path);
        }

        public static string GetPathInRelationToWorkingFolder(string workingFolderName, string path)
        {
            return Path.Combine(WorkingFolderPath(workingFolderName), path);
        }
    }
}
