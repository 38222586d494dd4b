using System.IO;
using System.Runtime.Serialization;
using Autodesk.REX.Common;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using REX.Common;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace REX.Tests
{
    /// <summary>
    /// Tests that start applications share the framework's static state, so they run one at a
    /// time.
    /// </summary>
    [Xunit.CollectionDefinition("Host")]
    public class HostCollection
    {
    }

    /// <summary>
    /// An extension with a line of text as its data, started the way the host starts one: the
    /// host's command data preset into a context, the engine loaded, the application created.
    /// </summary>
    public class HostExtension : REXExtension
    {
        public readonly HostData DataRef;

        public HostExtension(REXApplication App) : base(App)
        {
            DataRef = new HostData(this);
        }

        public override REXData GetData()
        {
            return DataRef;
        }
    }

    public class HostData : REXData
    {
        public string Text;
        public object Formatted;

        public HostData(REXExtension Ext) : base(Ext)
        {
        }

        protected override bool OnSave(ref Stream DataStream, ref IFormatter DataFormater)
        {
            if (Formatted != null)
                DataFormater.Serialize(DataStream, Formatted);
            return true;
        }

        protected override bool OnLoad(ref Stream DataStream, ref IFormatter DataFormater)
        {
            Formatted = DataStream.Position < DataStream.Length ? DataFormater.Deserialize(DataStream) : null;
            return true;
        }

        protected override bool OnSave(ref BinaryWriter Data)
        {
            Data.Write(Text ?? "");
            return true;
        }

        protected override bool OnLoad(ref BinaryReader Data)
        {
            Text = Data.ReadString();
            return true;
        }
    }

    public class HostApplication : REXApplication
    {
        public readonly HostExtension Ext;
        public readonly RevitApplication Revit;
        public readonly Document Document;
        public REXContext Started;

        public HostApplication(string Name)
        {
            Ext = new HostExtension(this);
            Revit = new RevitApplication("Structure 2011", "20100615_2115");
            Document = new Document(Revit, DisplayUnit.METRIC);

            ExternalCommandData CommandData = new ExternalCommandData(new UIApplication(Revit));
            string Message = "";
            ElementSet Elements = new ElementSet();
            REXContext Context = new REXContext();
            Context.Extension.Name = Name;
            new REXDirectRevitAccess().PresetContext(ref CommandData, ref Message, ref Elements, ref Context);
            new REXEnvironment().LoadEngine(ref Context);
            Started = Context;
        }

        public bool Create()
        {
            return Create(ref Started);
        }

        public override REXExtension GetExtension()
        {
            return Ext;
        }

        public override string GetText(string Name)
        {
            return "";
        }

        public override string GetVersion(REXVersionType Version)
        {
            return "";
        }
    }
}
