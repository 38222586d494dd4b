using System;
using System.Collections.Generic;
using System.IO;
using REX.Common;
using Xunit;

namespace REX.Tests
{
    public class LayerSerializationTests
    {
        [Fact]
        public void ListsRoundTripThroughStrings()
        {
            Dictionary<int, string> Names = new Dictionary<int, string> { { 1, "Rafters" }, { 7, "Ridges" } };
            List<int> Ids = new List<int> { 42, -1, 7 };
            string[] NameStrings = null;
            string[] IdStrings = null;

            Assert.True(REXSerialization.SaveToString(ref NameStrings, ref Names));
            Assert.True(REXSerialization.SaveToString(ref IdStrings, ref Ids));

            Dictionary<int, string> NamesRead = null;
            List<int> IdsRead = null;
            Assert.True(REXSerialization.LoadFromString(ref NameStrings, ref NamesRead));
            Assert.True(REXSerialization.LoadFromString(ref IdStrings, ref IdsRead));
            Assert.Equal(Names, NamesRead);
            Assert.Equal(Ids, IdsRead);
        }

        [Fact]
        public void SerializableObjectRoundTripsThroughWriter()
        {
            Dictionary<string, double> Sizes = new Dictionary<string, double> { { "Spacing", 0.8 }, { "Cutting", 0.05 } };
            BinaryWriter Writer = REXSerialization.CreateBinaryWriter();
            Assert.True(REXSerialization.Serialize(Writer, Sizes));
            string[] Strings = null;
            Assert.True(REXSerialization.SaveToString(ref Strings, Writer));

            BinaryReader Reader = REXSerialization.CreateBinaryReader(ref Strings);

            Assert.Equal(Sizes, REXSerialization.Deserialize(Reader));
        }

        [Fact]
        public void TextThatIsNoDataLoadsNothing()
        {
            string[] Strings = new[] { "not base64!" };
            BinaryReader Reader = null;
            List<int> Ids = null;

            Assert.False(REXSerialization.LoadFromString(ref Strings, ref Reader));
            Assert.Null(REXSerialization.CreateBinaryReader(ref Strings));
            Assert.True(REXSerialization.LoadFromString(ref Strings, ref Ids));
            Assert.Empty(Ids);
        }

        [Fact]
        public void TruncatedObjectDeserializesToNull()
        {
            BinaryWriter Writer = REXSerialization.CreateBinaryWriter();
            REXSerialization.Serialize(Writer, new Dictionary<string, double> { { "Spacing", 0.8 } });
            byte[] Bytes = ((MemoryStream)Writer.BaseStream).ToArray();
            BinaryReader Reader = new BinaryReader(new MemoryStream(Bytes, 0, Bytes.Length - 4));

            Assert.Null(REXSerialization.Deserialize(Reader));
        }
    }
}
