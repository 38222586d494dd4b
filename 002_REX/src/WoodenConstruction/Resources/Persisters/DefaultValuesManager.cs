/*
 * Holds one shared set of default tab settings and saves or restores it as XML in defaults.xml,
 * inside a WoodenConstruction folder under the user's application data. Instance starts with
 * freshly built tabs. LoadData replaces it with the file's contents, PersistData writes the
 * current Instance back, and both swallow every exception.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace REX.WoodenConstruction.Resources.Persisters
{
    [Serializable]
    public class DefaultValuesManager
    {
        static DefaultValuesManager instance = new DefaultValuesManager();

        public static DefaultValuesManager Instance { get => instance; set => instance = value; }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor, and building every tab here
        /// means none starts out null.
        /// </summary>
        public DefaultValuesManager()
        {
            InitializeObjects(default(System.Runtime.Serialization.StreamingContext));
        }

        /// <summary>
        /// Also runs before formatter-based deserialization, which skips constructors, so the tabs
        /// exist before their values are filled in.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        void InitializeObjects(System.Runtime.Serialization.StreamingContext sc)
        {
            CollarTab = new CollarTab();
            RafterTab = new RafterTab();
            RidgeTab = new RidgeTab();
            GriderTab = new GriderTab();
            HipValleyTab = new HipValleyTab();
            OpeningTab = new OpeningTab();
        }
        public CollarTab CollarTab { get; set; }

        public GriderTab GriderTab { get; set; }
    
        public HipValleyTab HipValleyTab { get; set; }

        public RidgeTab RidgeTab { get; set; }

        public RafterTab RafterTab { get; set; }

        public OpeningTab OpeningTab { get; set; }

        public static void PersistData()
        {
            string folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "WoodenConstruction");
            string file = Path.Combine(folder, "defaults.xml");

            // The folder is created on the first save, and FileMode.Create then overwrites any
            // earlier file.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            try
            {
                using (FileStream fs = new FileStream(file, FileMode.Create))
                {
                    XmlSerializer xmls = new XmlSerializer(typeof(DefaultValuesManager));
                    xmls.Serialize(fs, Instance);
                }
            }
            catch (Exception)
            {

            }
        }

        public static void LoadData()
        {
            string file = Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "WoodenConstruction"), "defaults.xml");

            try
            {
                using (FileStream fs = new FileStream(file, FileMode.Open))
                {
                    XmlSerializer xmls = new XmlSerializer(typeof(DefaultValuesManager));
                    // A missing or unreadable file leaves the current Instance unchanged, because
                    // the assignment is skipped when opening or Deserialize throws.
                    instance = xmls.Deserialize(fs) as DefaultValuesManager;
                }

            }
            catch (Exception)
            {

            }
        }
    }
}
