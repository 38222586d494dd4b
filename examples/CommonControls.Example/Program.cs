using System;
using System.ComponentModel;
using System.IO;
using CommonControls.Communication;
using CommonControls.Configuration;
using CommonControls.ODBMS;
using CommonControls.ScriptEngine;
using CommonControls.SpecialFolders;

namespace CommonControls.Example
{
    public enum Units { Metric, Imperial }

    /// <summary>
    /// Settings of the example, kept in example.conf beside the program.
    /// </summary>
    public class ExampleSettings : CommonAppSettings
    {
        [DefaultValue(600)]
        public int RafterSpacing { get; set; }

        [DefaultValue(Units.Metric)]
        public Units Units { get; set; }

        [DoNotSave]
        [DefaultValue("help.chm")]
        public string HelpFile { get; set; }

        [SkipThis]
        public string LastMessage { get; set; }

        public static readonly string ConfPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example.conf");

        public override string GetConfPath()
        {
            return ConfPath;
        }
    }

    /// <summary>
    /// A beam the script snippets work on.
    /// </summary>
    public class Beam
    {
        public string Name { get; set; }
        public double Length { get; set; }
    }

    /// <summary>
    /// A rafter kept in the XML store.
    /// </summary>
    public class Rafter : XmlDBBase
    {
        public string Name { get; set; }
        public double Length { get; set; }
    }

    class Program
    {
        static void Main()
        {
            Console.WriteLine("== Special folders");
            Console.WriteLine("Common folder: '{0}'", SpecialFoldersHelper.CommonFolderPath);
            Console.WriteLine("Working folder of 'Example': '{0}'", SpecialFoldersHelper.WorkingFolderPath("Example"));
            Console.WriteLine("Its settings file: '{0}'", SpecialFoldersHelper.GetPathInRelationToWorkingFolder("Example", "application.conf"));

            Settings();
            Scripts();
            XmlStore();
            Events();
        }

        static void Settings()
        {
            Console.WriteLine("== Settings ({0})", ExampleSettings.ConfPath);
            File.Delete(ExampleSettings.ConfPath);
            ExampleSettings settings = new ExampleSettings();
            Console.WriteLine("No file yet, defaults: RafterSpacing={0} Units={1} HelpFile={2}", settings.RafterSpacing, settings.Units, settings.HelpFile);

            settings.RafterSpacing = 800;
            settings.Units = Units.Imperial;
            settings.HelpFile = "other.chm";
            settings.LastMessage = "not kept";
            settings.Save();
            Console.WriteLine("Saved RafterSpacing=800 Units=Imperial HelpFile=other.chm LastMessage='not kept'");

            ExampleSettings loaded = new ExampleSettings();
            Console.WriteLine("Loaded back: RafterSpacing={0} Units={1} HelpFile={2} LastMessage={3}",
                loaded.RafterSpacing, loaded.Units, loaded.HelpFile, loaded.LastMessage ?? "(null)");

            loaded.RafterSpacing = 900;
            loaded.Units = Units.Metric;
            loaded.SaveMemberOnly(() => loaded.RafterSpacing);
            ExampleSettings third = new ExampleSettings();
            Console.WriteLine("After SaveMemberOnly(RafterSpacing=900, Units=Metric not saved): RafterSpacing={0} Units={1}", third.RafterSpacing, third.Units);
        }

        static void Scripts()
        {
            Console.WriteLine("== Script snippets");
            ScriptEngineHelper.CompilationException += message =>
                Console.WriteLine("CompilationException event: {0}", message.Split('\n')[0].Trim());

            Beam beam = new Beam { Name = "B1", Length = 3.5 };
            string snippet = "item.Length = item.Length * 2; item.Name = item.Name + \"-doubled\"";
            ScriptEngineHelper.Evaluate(beam, snippet);
            Console.WriteLine("Evaluate(\"{0}\") on B1 3.5 -> {1} {2}", snippet, beam.Name, beam.Length);

            ScriptEngineHelper.ForceCompile("item.Length = ");
            Console.WriteLine("After the failed compile, snippets are skipped:");
            ScriptEngineHelper.Evaluate(beam, "item.Length = 1");
            Console.WriteLine("  Length still {0}", beam.Length);
            ScriptEngineHelper.ResetCompilationFailed();
            ScriptEngineHelper.Evaluate(beam, "item.Length = 1");
            Console.WriteLine("  after ResetCompilationFailed: Length {0}", beam.Length);
        }

        static void XmlStore()
        {
            XmlDBState.DatabasePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rafters.xml");
            Console.WriteLine("== XML store ({0})", XmlDBState.DatabasePath);
            foreach (Rafter old in XmlDBBase.Search<Rafter>(r => true))
            {
                old.Delete(true);
            }

            new Rafter { Name = "R1", Length = 4.2 }.Save();
            new Rafter { Name = "R2", Length = 5.8 }.Save();
            Rafter r3 = new Rafter { Name = "R3", Length = 6.1 };
            r3.Save();
            Console.WriteLine("Saved R1 4.2, R2 5.8, R3 6.1");

            XmlDBState.DatabasePath = XmlDBState.DatabasePath; // read the file again
            Console.WriteLine("Longer than 5 (predicate): {0}", Names(XmlDBBase.Search<Rafter>(r => r.Length > 5)));
            Console.WriteLine("Name='R1' (XPath query): {0}", Names(XmlDBBase.Search<Rafter>("Rafter[Name='R1']")));
            Rafter single = XmlDBBase.GetSingle<Rafter>(r => r.Identity == r3.Identity);
            Console.WriteLine("GetSingle by identity of R3: {0} {1}", single.Name, single.Length);

            single.Length = 7.0;
            single.Save();
            r3.Delete(true);
            Console.WriteLine("Changed R3 to 7.0, then deleted it; left: {0}", Names(XmlDBBase.Search<Rafter>(r => true)));
        }

        static string Names(System.Collections.Generic.List<Rafter> rafters)
        {
            return string.Join(", ", rafters.ConvertAll(r => r.Name + " " + r.Length).ToArray());
        }

        static void Events()
        {
            Console.WriteLine("== Event bus");
            CommunicationObject bus = new CommunicationObject();
            bus.NotifyLSaveEvent += () => Console.WriteLine("NotifyLSaveEvent: saving '{0}'", bus.DataObject);
            bus.NotifyLLoadEvent += () => bus.DataObject = "roof from file";
            bus.NotifyLAssemblyResolveSaveEvent += () =>
                Console.WriteLine("NotifyLAssemblyResolveSaveEvent: {0}", ((AssemblyResolverRequest)bus.AssemblyResolverObject).AssemblyName);

            bus.DataObject = "roof 1";
            bus.NotifyLSave();
            bus.NotifyLLoad();
            Console.WriteLine("After NotifyLLoad, DataObject is '{0}'", bus.DataObject);
            bus.DataObject = new AssemblyResolverRequest("CommonControls");
            bus.NotifyLAssemblyResolveSave();
            Console.WriteLine("DataObject kept '{0}'; StartupMode {1}", bus.DataObject, bus.StartupMode);
        }
    }
}
