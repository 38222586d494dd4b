/*
 * A serializable data holder for the wooden construction extension that keeps a reference to a
 * Data object. Both serialization methods write and read nothing.
 */
using System;
using System.Runtime.Serialization;

namespace REX.WoodenConstruction
{
  [Serializable()]
  class DataSerializable : REX.Common.REXExtensionDataSerializable
  {
    private Data DataRef = null;

    public DataSerializable()
      : base()
    {
    }

    /// <summary>
    /// Reads nothing, so DataRef is null after deserialization.
    /// </summary>
    protected DataSerializable(SerializationInfo info, StreamingContext ctx)
    {
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext ctx)
    {
    }

    public void SetDataReference(REX.WoodenConstruction.Data data)
    {
      DataRef = data;
    }
  }
}
