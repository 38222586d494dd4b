using System;
using System.IO;
using CommonControls.ODBMS;
using Xunit;

namespace CommonControls.Tests
{
    public class Rafter : XmlDBBase
    {
        public string Name { get; set; }
        public double Length { get; set; }
    }

    public class XmlDBTests
    {
        public XmlDBTests()
        {
            XmlDBState.DatabasePath = Path.Combine(Path.GetTempPath(), "cc-db-" + Guid.NewGuid() + ".xml");
        }

        [Fact]
        public void SaveSearchGetSingleDelete()
        {
            Rafter r1 = new Rafter { Name = "R1", Length = 4.2 };
            Rafter r2 = new Rafter { Name = "R2", Length = 5.8 };
            r1.Save();
            r2.Save();
            XmlDBState.DatabasePath = XmlDBState.DatabasePath;

            Assert.Equal("R2", Assert.Single(XmlDBBase.Search<Rafter>(r => r.Length > 5)).Name);
            Assert.Equal(r1.Identity, Assert.Single(XmlDBBase.Search<Rafter>("Rafter[Name='R1']")).Identity);
            Assert.Equal(5.8, XmlDBBase.GetSingle<Rafter>(r => r.Identity == r2.Identity).Length);
            Assert.Null(XmlDBBase.GetSingle<Rafter>(r => r.Name == "R9"));

            r1.Delete(true);
            XmlDBState.DatabasePath = XmlDBState.DatabasePath;
            Assert.Equal("R2", Assert.Single(XmlDBBase.Search<Rafter>(r => true)).Name);
        }

        [Fact]
        public void SavingAgain_ReplacesTheStoredObject()
        {
            Rafter rafter = new Rafter { Name = "R1", Length = 4.2 };
            rafter.Save();
            rafter.Length = 7;
            rafter.Save();

            Assert.Equal(7.0, Assert.Single(XmlDBBase.Search<Rafter>(r => true)).Length);
        }

        [Fact]
        public void SaveWithoutPersisting_KeepsTheObjectOnlyInMemory()
        {
            new Rafter { Name = "R1" }.Save(false);

            Assert.Single(XmlDBBase.Search<Rafter>(r => true));
            Assert.False(File.Exists(XmlDBState.DatabasePath));
        }
    }
}
