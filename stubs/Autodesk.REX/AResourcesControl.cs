// Stand-in for the outside resources control library (Autodesk.Common.AResourcesControl).
using System.IO;
using System.Reflection;
using System.Resources;

namespace Autodesk.Common.AResourcesControl
{
    /// <summary>
    /// The language resources of an assembly. Language is a telephone country code (1 English,
    /// 33 French, 48 Polish). Resources count as loaded for the assembly's neutral language, or
    /// when a satellite assembly for the culture lies next to it or in its SubPath folder.
    /// </summary>
    public class Manager
    {
        protected readonly Assembly MainAssembly;
        protected readonly string SubPath;
        protected string CultureName;
        private bool LoadedVal;

        public Manager(Assembly MainAssembly, long Language, string SubPath)
        {
            this.MainAssembly = MainAssembly;
            this.SubPath = SubPath;
            this.Language = Language;
            Load();
        }

        protected Manager(Assembly MainAssembly, string CultureName)
        {
            this.MainAssembly = MainAssembly;
            this.SubPath = "";
            this.CultureName = CultureName;
            Load();
        }

        /// <summary>
        /// Setting the language takes effect at the next Load.
        /// </summary>
        public long Language
        {
            set
            {
                switch (value)
                {
                    case 1: CultureName = "en-US"; break;
                    case 33: CultureName = "fr-FR"; break;
                    case 48: CultureName = "pl-PL"; break;
                    default: CultureName = null; break;
                }
            }
        }

        public void Load()
        {
            LoadedVal = false;
            if (CultureName == null)
                return;

            NeutralResourcesLanguageAttribute Neutral = (NeutralResourcesLanguageAttribute)System.Attribute.GetCustomAttribute(
                MainAssembly, typeof(NeutralResourcesLanguageAttribute));
            if (CultureName == "" || (Neutral != null && Neutral.CultureName == CultureName))
            {
                LoadedVal = true;
                return;
            }

            string Folder = Path.GetDirectoryName(MainAssembly.Location);
            string FileName = MainAssembly.GetName().Name + ".resources.dll";
            LoadedVal = File.Exists(Path.Combine(Path.Combine(Folder, CultureName), FileName)) ||
                (!string.IsNullOrEmpty(SubPath) && File.Exists(Path.Combine(Path.Combine(Path.Combine(Folder, SubPath), CultureName), FileName)));
        }

        public bool Loaded()
        {
            return LoadedVal;
        }
    }

    /// <summary>
    /// Resources of an assembly for a culture given by its name ("en-US") or language code.
    /// </summary>
    public class CultureManager : Manager
    {
        public CultureManager(Assembly MainAssembly, long Language)
            : base(MainAssembly, Language, "")
        {
        }

        public CultureManager(Assembly MainAssembly, string CultureInfoName)
            : base(MainAssembly, CultureInfoName)
        {
        }
    }
}
