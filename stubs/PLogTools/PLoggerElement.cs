// Stand-in for the logging library's entries (PLogTools.PLoggerElement and its kinds) and their
// packing (PLogTools.LogMethods).
using System;
using System.Collections.Generic;
using System.IO;

namespace PLogTools
{
    /// <summary>
    /// One log entry. Each kind writes its own fields after the common ones.
    /// </summary>
    public abstract class PLoggerElement
    {
        public string Title { get; set; }

        internal virtual void Write(BinaryWriter writer)
        {
            writer.Write(GetType().Name);
            writer.Write(Title ?? "");
        }
    }

    public class PLoggerAppActivity : PLoggerElement
    {
        public string StatusDescription { get; set; }

        internal override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(StatusDescription ?? "");
        }
    }

    public class PLoggerNetwork : PLoggerElement
    {
        public ulong ChSumFeature { get; set; }

        internal override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(ChSumFeature);
        }
    }

    public class PLoggerIDs : PLoggerElement
    {
        public List<string> arrID { get; } = new List<string>();

        internal override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(arrID.Count);
            foreach (string id in arrID)
                writer.Write(id ?? "");
        }
    }

    public class PLoggerBasicEvent : PLoggerElement
    {
        public string Feature { get; set; }
        public int Count { get; set; }
        public int Result { get; set; }

        internal override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(Feature ?? "");
            writer.Write(Count);
            writer.Write(Result);
        }
    }

    public static class LogMethods
    {
        /// <summary>
        /// The entry as bytes: the time it was packed, its kind, title and own fields.
        /// </summary>
        public static byte[] Pack(PLoggerElement Element)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(DateTime.Now.ToBinary());
            Element.Write(writer);
            writer.Flush();
            return stream.ToArray();
        }
    }
}
