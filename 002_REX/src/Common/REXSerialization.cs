/*
 * Converts binary data to and from arrays of Base64 strings. Writers come from CreateBinaryWriter
 * and are backed by a MemoryStream, which SaveToString(ref string[], BinaryWriter) requires. That
 * method encodes the whole buffer and splits the text into chunks of at most SaveToStringLimit
 * characters. CreateBinaryReader and LoadFromString(ref string[], ref BinaryReader) join the
 * chunks in array order and decode them back. The typed overloads write a count and then the
 * entries, and their Load counterparts read them back in the same order. Serialize and Deserialize
 * embed a BinaryFormatter object in such a stream as a 64-bit length followed by its bytes.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


using System.IO;
using System.Collections.Generic;

namespace REX.Common
{
    public class REXSerialization
    {
        /// <summary>
        /// Maximum number of characters per output string; longer Base64 text is cut into
        /// consecutive chunks of this size.
        /// </summary>
        public const int SaveToStringLimit = int.MaxValue - 1;

        /// <summary>
        /// Concatenates every chunk into one character list before decoding, because a chunk
        /// boundary need not fall on a 4-character Base64 group.
        /// </summary>
        public static BinaryReader CreateBinaryReader(ref string[] FromString)
        {
            int TotalSize = 0;
            for (int i = 0; i < FromString.Length; i++)
            {
                TotalSize += FromString[i].Length;
            }

            // Create list
            List<char> chars = new List<char>();
            for (int i = 0; i < FromString.Length; i++)
            {
                chars.AddRange(FromString[i]);
            }

            MemoryStream dataStream = null;
            try
            {
                // Convert.FromBase64CharArray throws on characters outside the Base64 alphabet or
                // a bad length; the catch turns that into a null reader, which callers test for.
                dataStream = new MemoryStream(Convert.FromBase64CharArray(chars.ToArray(), 0, chars.Count));
            }
            catch
            {
                return null;
            }
            if (dataStream == null) return null;

            BinaryReader data = new BinaryReader(dataStream);
            data.BaseStream.Seek(0, SeekOrigin.Begin);
            return data;
        }

        /// <summary>
        /// The writer owns its MemoryStream, and the stream grows as data is written; SaveToString
        /// reads the stream back through Data.BaseStream.
        /// </summary>
        public static BinaryWriter CreateBinaryWriter()
        {
            MemoryStream dataStream = new MemoryStream();
            return new BinaryWriter(dataStream);
        }

        /// <summary>
        /// Record layout: an Int64 byte count, because wrstream.Length is a long, followed by
        /// exactly that many formatter bytes. Any exception yields false.
        /// </summary>
        public static bool Serialize(BinaryWriter Data, ISerializable obj)
        {
            try
            {
                IFormatter formatter = new BinaryFormatter();
                Stream wrstream = new MemoryStream();
                formatter.Serialize(wrstream, obj);
                Data.Write(wrstream.Length);
                if (wrstream.Length > 0)
                {
                    // GetBuffer returns the stream's internal array, which can be longer than the
                    // data, so the count limits the write to Length bytes.
                    Data.Write(((MemoryStream)wrstream).GetBuffer(), 0, (int)wrstream.Length);
                }
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Reads the Int64 prefix written by Serialize. A zero or negative size, a truncated stream
        /// and a formatter error all return null, so null does not tell an empty record from a
        /// failure.
        /// </summary>
        public static object Deserialize(BinaryReader Data)
        {
            try
            {
                Int64 wrsize = Data.ReadInt64();
                if (wrsize > 0)
                {
                    byte[] wrbytes = Data.ReadBytes((int)wrsize);
                    IFormatter formatter = new BinaryFormatter();
                    Stream wrstream = new MemoryStream(wrbytes, 0, (int)wrsize);
                    return formatter.Deserialize(wrstream);
                }
                else return null;
            }
            catch { return null; }
        }

        /// <summary>
        /// Layout: Int32 count, then for each entry an Int32 key and a length-prefixed string. A
        /// null dictionary is written as count 0 and loads back as empty. A null value makes
        /// BinaryWriter.Write(string) throw, and nothing here catches that exception.
        /// </summary>
        public static bool SaveToString(ref string[] ToString, ref Dictionary<int, string> ListData)
        {
            BinaryWriter data = CreateBinaryWriter();

            if (ListData != null)
            {
                data.Write(ListData.Count);
                foreach (int Type in ListData.Keys)
                {
                    data.Write(Type);
                    data.Write(ListData[Type]);
                }
            }
            else data.Write((int)0);
            bool ret = SaveToString(ref ToString, data);
            data.Close();
            return ret;
        }

        public static bool LoadFromString(ref string[] FromString, ref Dictionary<int, string> ListData)
        {
            // An existing dictionary is appended to, not cleared; a key already present makes Add
            // throw. If the input cannot be decoded, ListData is left unchanged and the method
            // still returns true.
            if (ListData == null) ListData = new Dictionary<int, string>();

            BinaryReader data = CreateBinaryReader(ref FromString);
            if (data == null) return true;
            int Count = data.ReadInt32();
            for (int i = 0; i < Count; i++)
            {
                ListData.Add(data.ReadInt32(), data.ReadString());
            }
            data.Close();
            return true;
        }

        /// <summary>
        /// Layout: Int32 count followed by one Int32 per element. For example, the list {5, 7}
        /// becomes 12 bytes, which encode to 16 Base64 characters.
        /// </summary>
        public static bool SaveToString(ref string[] ToString, ref List<int> ListData)
        {
            BinaryWriter data = CreateBinaryWriter();

            if (ListData != null)
            {
                data.Write(ListData.Count);
                for (int i = 0; i < ListData.Count; i++)
                {
                    data.Write(ListData[i]);
                }
            }
            else data.Write((int)0);
            bool ret = SaveToString(ref ToString, data);
            data.Close();
            return ret;
        }

        public static bool LoadFromString(ref string[] FromString, ref List<int> ListData)
        {
            if (ListData == null) ListData = new List<int>();

            BinaryReader data = CreateBinaryReader(ref FromString);
            if (data == null) return true;
            int Count = data.ReadInt32();
            for (int i = 0; i < Count; i++)
            {
                ListData.Add(data.ReadInt32());
            }
            data.Close();
            return true;
        }

        public static bool SaveToString(ref string[] ToString, BinaryWriter Data)
        {
            bool success = true;

            // Only a MemoryStream can be copied out with ToArray, so any other writer is rejected
            // with false.
            MemoryStream dataStream = (Data.BaseStream as MemoryStream);
            if (dataStream == null) return false;

            List<string> chars = new List<string>();
            if (success)
            {
                byte[] arr = dataStream.ToArray();
                // Sizes the buffer to 4/3 of the byte count, rounded up to a multiple of 4. For 10
                // bytes: 13.33 truncates to 13, and 13 % 4 = 1 adds 3, giving 16, the exact Base64
                // length. For 12 bytes the result is 16 with no adjustment. A buffer that is too
                // small makes ToBase64CharArray throw, which returns false.
                long resultLength = (long)(1.3333333333333333 * arr.Length);
                if ((resultLength % 4) != 0) resultLength += 4 - resultLength % 4;

                char[] resultBase64 = null;
                try
                {
                    resultBase64 = new char[resultLength];
                    Convert.ToBase64CharArray(arr, 0, arr.Length, resultBase64, 0);
                }
                catch
                {
                    return false;
                }
                if (resultBase64 == null) return false;
                    
                if (resultBase64.Length > SaveToStringLimit)
                {
                    int i = 0;
                    for (; i + SaveToStringLimit < resultBase64.Length; i += SaveToStringLimit)
                    {
                        chars.Add(new string(resultBase64, i, SaveToStringLimit));
                    }
                    if (i < resultBase64.Length)
                    {
                        chars.Add(new string(resultBase64, i, resultBase64.Length - i));
                    }
                }
                else
                    chars.Add(new string(resultBase64));
            }
            // ToString is replaced by a new array; for text within the limit, the array holds a
            // single string.
            ToString = chars.ToArray();
            return success;
        }

        /// <summary>
        /// Same decoding as CreateBinaryReader, but failure is reported as false, and Data is
        /// assigned only on success.
        /// </summary>
        public static bool LoadFromString(ref string[] FromString, ref BinaryReader Data)
        {
            bool success = true;
            int TotalSize = 0;
            for (int i = 0; i < FromString.Length; i++)
            {
                TotalSize += FromString[i].Length;
            }

            // Create list
            List<char> chars = new List<char>();
            for (int i = 0; i < FromString.Length; i++)
            {
                chars.AddRange(FromString[i]);
            }

            MemoryStream dataStream = null;
            try
            {
                dataStream = new MemoryStream(Convert.FromBase64CharArray(chars.ToArray(), 0, chars.Count));
            }
            catch
            {
                return false;
            }
            if (dataStream == null) return false;

            Data = new BinaryReader(dataStream);
            return success;
        }
    }
}
