/*
 * Visitor that remembers the most recent BeamSystemFace it visits and accepts every rafter
 * position.
 */
using System.Collections.Generic;

using Autodesk.Revit.ApplicationServices;

using REX.WoodenConstruction.Main.Abstract;

namespace REX.WoodenConstruction.Main
{
  class CompareStateVisitor : Visitor
  {
    private BeamSystemFace systemContext;

    /// <summary>
    /// Only the element list reaches the base; app and ext are not stored.
    /// </summary>
    internal CompareStateVisitor(Autodesk.Revit.ApplicationServices.Application app, Extension ext, List<Element> elementList)
      : base(elementList)
    {
    }

    internal override bool Visit(BeamSystemFace element)
    {
      systemContext = element;
      return true;
    }

    internal override bool Visit(ConcreteElements.RafterPosition element)
    {
      return true;
    }
  }
}
