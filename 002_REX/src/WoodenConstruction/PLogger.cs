/*
 * Appends length-prefixed binary records to MessagesLog.pl2 in the working folder, creating the
 * folder first if needed.
 */
using System;
using System.IO;

namespace REX.WoodenConstruction
{
    class PLogger
    {
        #region Private Properties

        private static String LogPath
        {
            get
            {
                return Path.Combine(REX.WoodenConstruction.DataHelper.DataHelper.WorkingFolderPath, "MessagesLog.pl2");
            }
        }

        #endregion

        #region Private Methods

        private static void EnsureDirectoryExists()
        {
            Directory.CreateDirectory(REX.WoodenConstruction.DataHelper.DataHelper.WorkingFolderPath);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Each record is written as a 4-byte little-endian Int32 length followed by the bytes,
        /// after a seek to the end of the file. Any exception, including one from a null Entry, is
        /// swallowed, so logging never fails its caller.
        /// </summary>
        public static void WriteLine(byte[] Entry)
        {
            try
            {
                EnsureDirectoryExists();

                FileStream LogFile = File.Open(LogPath, FileMode.OpenOrCreate, FileAccess.Write);

                LogFile.Seek(0, SeekOrigin.End);

                BinaryWriter writer = new BinaryWriter(LogFile);

                writer.Write(Entry.Length);

                writer.Write(Entry);
                
                writer.Flush();
                writer.Close();
                LogFile.Close();
            }
            catch
            {
            }
        }

        #endregion
    }
}
