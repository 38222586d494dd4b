/*
 * A valley edge built on the shared hip/valley base. On construction from an edge position, its
 * start and end are swapped if needed so the edge never runs downward. Its labels read "V n" and
 * "Valley rafter № n". Before the base writes Revit parameters, both slopes are negated.
 */
using System;
using Autodesk.Revit.DB;
using REX.WoodenConstruction.Enums;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Runtime.Serialization;

namespace REX.WoodenConstruction.Main.ConcreteElements
{
  [Serializable]
  class Valley : REX.WoodenConstruction.Main.ConcreteElements.HipValley, ISerializable
  {
    internal Valley(EdgePosition position) : base (position)
    {
      Type = EdgeType.Valley;

      // If the end lies lower than the start (negative Z), Swap makes the edge run upward from
      // start to end.
      XYZ vectorRafter = End - Start;

      if (vectorRafter.Z < 0)            // Исправление для гребневой точки
      {
        Swap();                          //меняем местами начало и конец ребра для правильного построения
      }
    }

    /// <summary>
    /// Type is assigned after the base constructor, so a deserialized instance is always typed as
    /// Valley.
    /// </summary>
    protected Valley(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      Type = EdgeType.Valley;
    }

    /// <summary>
    /// The explicit interface member forwards to the inherited GetObjectData.
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      GetObjectData(info, context);
    }

    public override string ShortLabel
    {
      get
      {
        return string.Format("V {0}", ElementNumber);
      }
    }

    public override string Label
    {
      get
      {
        return string.Format("Valley rafter № {0}", ElementNumber);
      }
    }

    internal override void SetParameters(Extension ext, Autodesk.Revit.DB.Element element)
    {
      // The stored slope values are negated in place, so they stay negated after this call
      // returns.
      RightSlope = -RightSlope;
      LeftSlope = -LeftSlope;
      base.SetParameters(ext, element);
    }
  }
}
