using System;
using System.IO;
using CommonControls.SpecialFolders;
using Xunit;

namespace CommonControls.Tests
{
    public class SpecialFoldersTests
    {
        [Fact]
        public void WorkingFolderPaths_LieUnderTheCommonDocumentsFolder()
        {
            string common = Environment.GetFolderPath((Environment.SpecialFolder)SpecialFolderEx.CommonDocuments);

            Assert.Equal(Path.Combine(common, "Roofs"), SpecialFoldersHelper.WorkingFolderPath("Roofs"));
            Assert.Equal(Path.Combine(common, "Roofs", "application.conf"), SpecialFoldersHelper.GetPathInRelationToWorkingFolder("Roofs", "application.conf"));
        }
    }
}
