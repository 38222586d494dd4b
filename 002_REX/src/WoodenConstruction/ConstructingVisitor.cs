/*
 * Walks the roof element list through the Visitor overloads and creates each element in Revit,
 * recording creation states in an ElementTracker and advancing the progress bar. Visiting a
 * BeamSystemFace stores it as the current face, so later RafterPosition visits create their
 * rafters against that face. A rafter visited while no face has been seen yet is skipped. Steps()
 * gives the progress total from roof geometry counts. ExecutionResults hands the tracker to the
 * extension data.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using REX.WoodenConstruction.Main.ConcreteElements;
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ExtensionImplementation;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;

namespace REX.WoodenConstruction
{
  class ConstructingVisitor : Visitor
  {
    #region Fields
    private List<FamilyInstance> _families = new List<FamilyInstance>();
    private Autodesk.Revit.ApplicationServices.Application _app;
    private Extension _ext;
    private BeamSystemFace systemContext;
    private ElementTracker _tracer;

    #endregion

    internal ConstructingVisitor(Autodesk.Revit.ApplicationServices.Application app, Extension ext, List<Main.Abstract.Element> elementList) : base(elementList) 
    {
      _app = app;
      _ext = ext;
      _tracer = new ElementTracker();
    }

    /// <summary>
    /// Shows the fraction done as a percentage with two decimals: position 4 with 50 steps gives
    /// (4+1)/50 = 0.1, shown as 10.00 percent.
    /// </summary>
    private void Step()
    {
      if(_progress!= null)
      {
        double percentValue = (_progress.Position + 1)/ (double)_progress.Steps;

        string message = string.Format("finished: {0}", percentValue.ToString("P02"));
        _progress.Step("Creation progress", message);
      }
    }

    internal override int Steps()
    {
      if (_ext != null)
      {
        int stepCounter = 100;

        // Progress total is the sum of hip/valley, ridge and face counts plus every face's rafters
        // and girders and every ridge's collars. For example, 4 hips/valleys and 1 ridge with 2
        // collars, plus 2 faces each with 10 rafters and 1 girder, gives 4+1+2+20+2+2 = 31.
        stepCounter = _ext.Data.RoofGeometry.HipValleyPositons.Count;
        stepCounter += _ext.Data.RoofGeometry.RidgePositons.Count;
        stepCounter += _ext.Data.RoofGeometry.RoofSystemFaces.Count;

        foreach (var item in _ext.Data.RoofGeometry.RoofSystemFaces)
        {
          stepCounter += item.Rafters.Count;
          stepCounter += item.Griders.Count;
        }

        foreach(var item in _ext.Data.RoofGeometry.RidgePositons)
        {
          stepCounter += item.Collars.Count;
        }

        return stepCounter;
      }

      return base.Steps();
    }

    /// <summary>
    /// Other elements create nothing and return true so the walk goes on.
    /// </summary>
    internal override bool Visit(Main.Abstract.Element element)
    {
      return true;
    }

    internal override bool Visit(EdgePosition element)
    {
      CreationState state = element.Create(_ext, _app);
      _tracer.Add(state);
      Step();
      return true;
    }

    /// <summary>
    /// The ridge's state is tracked, but its collars' states are not; each collar still advances
    /// the progress by one step.
    /// </summary>
    internal override bool Visit(Ridge element)
    {
      CreationState state = element.Create(_ext, _app);
      _tracer.Add(state);
      Step();

      foreach (var collar in element.Collars)
      {
        collar.Create(_ext, _app);
        Step();
      }

      return base.Visit(element);
    }

    /// <summary>
    /// Becomes the face that later rafters are built on. The face and all its girders are created,
    /// with one progress step for the whole face and no tracked states.
    /// </summary>
    internal override bool Visit(BeamSystemFace element)
    {
      systemContext = element;
      systemContext.Create(_ext, _app);

      foreach (var grider in element.Griders)
      {
        grider.Create(_ext, _app);
      }

      Step();

      return true;
    }

    internal override bool Visit(RafterPosition element)
    {
      if (systemContext != null)
      {
        CreationState controlRafter = element.Create(systemContext, _ext, _app);
        _tracer.Add(controlRafter);
        Step();
        return true;
      }

      else
      {
        return true;
      }
    }

    /// <summary>
    /// Publishes the collected creation states on the extension data.
    /// </summary>
    internal override void ExecutionResults()
    {
      _ext.Data.Tracker = _tracer;
    }
  }

}
