using System;
using System.IO;
using System.Windows.Forms;
using Autodesk.REX.Common;

namespace REX.Common
{
    /// <summary>
    /// System services of an extension: the engine's system, messages, the caption, and saving
    /// and loading the extension's data to files and to strings.
    /// </summary>
    public class REXSystem : REXExtensionObject
    {
        public enum DataOperationType
        {
            Data = 0,
            All = 1
        }

        public enum SystemMesageType
        {
            Validity = 0
        }

        private const string FileExtension = "rex";

        /// <summary>
        /// The file the data was last saved to or loaded from.
        /// </summary>
        private string CurrentFile;

        public REXSystem(REXExtension Ext) : base(Ext)
        {
        }

        /// <summary>
        /// The engine's system object.
        /// </summary>
        public Autodesk.REX.Framework.System SystemBase
        {
            get { return ThisContext.Engine.System; }
        }

        public REXLevel Level
        {
            get { return ThisContext.Engine.System.Level; }
        }

        /// <summary>
        /// A text the extension supplies for the message, or null.
        /// </summary>
        public string SystemMessage(SystemMesageType Type)
        {
            return ThisExtension.OnGetText("REX_SystemMessage_" + Type.ToString());
        }

        public void SetCaption()
        {
            ThisExtension.GetForm().Text = ThisExtension.GetCaption();
        }

        #region Strings
        public bool SaveToStringEx(ref string[] Strings, DataOperationType OperationType, REXExtensionData.DataMode DataModeSet)
        {
            REXData Data = ThisExtension.GetData();
            if (Data == null)
                return false;
            BinaryWriter Writer = REXSerialization.CreateBinaryWriter();
            bool Result = Data.Save(Writer, DataModeSet) && REXSerialization.SaveToString(ref Strings, Writer);
            Writer.Close();
            return Result;
        }

        public bool LoadFromStringEx(ref string[] Strings, DataOperationType OperationType, REXExtensionData.DataMode DataModeSet)
        {
            REXData Data = ThisExtension.GetData();
            if (Data == null || Strings == null)
                return false;
            BinaryReader Reader = REXSerialization.CreateBinaryReader(ref Strings);
            if (Reader == null)
                return false;
            try
            {
                return Data.Load(Reader, DataModeSet);
            }
            finally
            {
                Reader.Close();
            }
        }
        #endregion

        #region Files
        public bool SaveToFile(bool SaveAs)
        {
            return SaveToFile(SaveAs, false);
        }

        /// <summary>
        /// SaveAs always asks for the file; otherwise UseCurrentFile saves to the last file
        /// without asking when there is one.
        /// </summary>
        public bool SaveToFile(bool SaveAs, bool UseCurrentFile)
        {
            string FileName = CurrentFile;
            if (SaveAs || !UseCurrentFile || string.IsNullOrEmpty(FileName))
            {
                using (SaveFileDialog Dialog = new SaveFileDialog())
                {
                    Dialog.Filter = FileFilter();
                    Dialog.DefaultExt = FileExtension;
                    Dialog.FileName = ThisExtension.OnGetExtensionName(REXExtensionNameContext.FileName);
                    if (Dialog.ShowDialog(ThisExtension.GetWindowForParent()) != DialogResult.OK)
                        return false;
                    FileName = Dialog.FileName;
                }
            }

            if (!ThisExtension.OnDataSave())
                return false;
            bool Result = SaveToFile(FileName);
            ThisExtension.OnDataSaved(Result);
            return Result;
        }

        /// <summary>
        /// ShowDialog false loads the last file again.
        /// </summary>
        public bool LoadFromFile(bool ShowDialog)
        {
            string FileName = CurrentFile;
            if (ShowDialog || string.IsNullOrEmpty(FileName))
            {
                using (OpenFileDialog Dialog = new OpenFileDialog())
                {
                    Dialog.Filter = FileFilter();
                    Dialog.DefaultExt = FileExtension;
                    if (Dialog.ShowDialog(ThisExtension.GetWindowForParent()) != DialogResult.OK)
                        return false;
                    FileName = Dialog.FileName;
                }
            }

            if (!ThisExtension.OnDataLoad())
                return false;
            bool Result = LoadFromFile(FileName);
            ThisExtension.OnDataLoaded(Result);
            return Result;
        }

        /// <summary>
        /// A file holds the extension's serialization name, then its data.
        /// </summary>
        public bool SaveToFile(string FileName)
        {
            REXData Data = ThisExtension.GetData();
            if (Data == null)
                return false;
            try
            {
                using (BinaryWriter Writer = new BinaryWriter(File.Create(FileName)))
                {
                    Writer.Write(ThisExtension.OnGetExtensionName(REXExtensionNameContext.DataSerialization));
                    if (!Data.Save(Writer, REXExtensionData.DataMode.ModeFile))
                        return false;
                }
                CurrentFile = FileName;
                return true;
            }
            catch (Exception ex)
            {
                REXLogger.Log(REXLogger.Level.ERROR, "Save to file failed: " + FileName, ex);
                return false;
            }
        }

        /// <summary>
        /// Refuses a file written by another extension.
        /// </summary>
        public bool LoadFromFile(string FileName)
        {
            REXData Data = ThisExtension.GetData();
            if (Data == null)
                return false;
            try
            {
                using (BinaryReader Reader = new BinaryReader(File.OpenRead(FileName)))
                {
                    if (Reader.ReadString() != ThisExtension.OnGetExtensionName(REXExtensionNameContext.DataSerialization))
                        return false;
                    if (!Data.Load(Reader, REXExtensionData.DataMode.ModeFile))
                        return false;
                }
                CurrentFile = FileName;
                return true;
            }
            catch (Exception ex)
            {
                REXLogger.Log(REXLogger.Level.ERROR, "Load from file failed: " + FileName, ex);
                return false;
            }
        }

        private string FileFilter()
        {
            return string.Format("{0} (*.{1})|*.{1}", ThisExtension.GetCaption(), FileExtension);
        }
        #endregion
    }
}
