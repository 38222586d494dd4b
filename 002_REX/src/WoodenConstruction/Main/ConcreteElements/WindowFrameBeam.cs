/*
 * A beam that is stored as two end points plus width, height, slope and end offsets, and is placed
 * in the Revit model as a family instance. Create looks up an existing instance with
 * SetFamilyInstance. If none is found, it places a new beam on the first level using the rafter
 * beam symbol, then writes the parameters. Move and ClearInstance both add the current Id to the
 * roof geometry's DeletedElements list and drop the instance, so the next Create call places a
 * fresh beam. Serialization and deserialization must use the same key names.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using REX.WoodenConstruction.Main.Abstract;
using System;
using System.Runtime.Serialization;

namespace REX.WoodenConstruction.Main.ConcreteElements
{
    [Serializable]
    class WindowFrameBeam : LinearElement, ISerializable
    {
        internal WindowFrameBeam(XYZ start, XYZ end) : 
            base(-1) 
        {
            base.Start = start;
            base.End = end;
        }

        #region Serialization
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // When the beam exists in the model, its Revit element id is copied into Id first, so
            // the saved Id matches the placed element.
            if (instance != null)
            {
                this.Id = instance.Id.IntegerValue;
            }

            info.AddValue("Id", this.Id);
            // Width and height are saved from their Base values. SetParameters writes the
            // Interface values to the family instead.
            info.AddValue("WidthBase", Width.Base);
            info.AddValue("HeightBase", Height.Base);

            info.AddValue("Start", new Serialization.XYZ(base.Start));
            info.AddValue("End", new Serialization.XYZ(base.End)); 
            info.AddValue("StartOffset", this.StartOffset);
            info.AddValue("EndOffset", this.EndOffset);
        }

        /// <summary>
        /// Reads the keys in the same form GetObjectData wrote them. Slope is not among the saved
        /// values, so it keeps its default after loading.
        /// </summary>
        protected WindowFrameBeam(SerializationInfo info, StreamingContext context) :
            base(-1)
        {
            Id = info.GetInt32("Id");
            Width.Base = info.GetDouble("WidthBase");
            Height.Base = info.GetDouble("HeightBase");
            Type typ = typeof(Serialization.XYZ);

            base.Start = (info.GetValue("Start", typ) as Serialization.XYZ);
            base.End = (info.GetValue("End", typ) as Serialization.XYZ);
            StartOffset = info.GetDouble("StartOffset");
            EndOffset = info.GetDouble("EndOffset");
          
        }
        #endregion
        internal double Slope { get; set; }

        internal double StartOffset { get; set; }

        internal double EndOffset { get; set; }

        /// <summary>
        /// Queues the old Id for deletion but keeps it as is, unlike Move, which also resets Id to
        /// -1.
        /// </summary>
        internal void ClearInstance()
        {
            BeamSystemFace.RoofGeometry.DeletedElements.Add(Id);
            instance = null;
        }

        internal int Create(Extension ext, Autodesk.Revit.ApplicationServices.Application app)
        {
            UIApplication uiapp = new UIApplication(app);
            Document doc = uiapp.ActiveUIDocument.Document;
            SetFamilyInstance(doc);
            // A new beam is placed only when SetFamilyInstance left no instance. Otherwise the
            // existing instance just has its parameters rewritten.
            if (instance == null)
            {
                FamilySymbol beamSymbol = ext.Data.RafterBeamSymbol;
                Line beamLocationLine = app.Create.NewLine(this.Start, this.End, true);
                instance = doc.Create.NewFamilyInstance(beamLocationLine, beamSymbol, ext.Data.Levels[0], StructuralType.Beam);
                ext.SetHost(instance);
            }
            SetParameters(instance);
            // Returns -1 on every path.
            return -1;
        }

        /// <summary>
        /// Each parameter is looked up by name and written only when the family defines it. A
        /// family that lacks any of them still gets the rest set.
        /// </summary>
        private void SetParameters(FamilyInstance instance)
        {
            // Slope is written into the start-end elevation built-in parameter.
            var slopeParameter = instance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION);
            if (slopeParameter != null)
            {
                slopeParameter.Set(Slope);
            }
            var width = instance.get_Parameter("b");
            if (width != null)
            {
                width.Set(Width.Interface);
            }
            var height = instance.get_Parameter("h");
            if (height != null)
            {
                height.Set(Height.Interface);
            }
            var beta = instance.get_Parameter("Beta");
            if (beta != null)
            {
                beta.Set(0);
            }
            var alfa = instance.get_Parameter("Alfa");
            if (alfa != null)
            {
                alfa.Set(0);
            }
            var startOffset = instance.get_Parameter("oX_Str");
            if (startOffset != null)
            {
                startOffset.Set(StartOffset);
            }
            var endOffset = instance.get_Parameter("oX_End");
            if (endOffset != null)
            {
                endOffset.Set(EndOffset);
            }
            var a3 = instance.get_Parameter("A3");
            if (a3 != null)
            {
                a3.Set(0);
            }
            var a4 = instance.get_Parameter("A4");
            if (a4 != null)
            {
                a4.Set(0);
            }
            var a1 = instance.get_Parameter("A1");
            if (a1 != null)
            {
                a1.Set(0);
            }
            var a2 = instance.get_Parameter("A2");
            if (a2 != null)
            {
                a2.Set(0);
            }
            // The model Mark receives the element's ShortLabel.
            var shortLabel = instance.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
            if (shortLabel != null)
            {
                shortLabel.Set(this.ShortLabel);
            }
            var isstruct = instance.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL);
            // The analytical model flag is cleared only when Revit allows writing it.
            if (isstruct != null && !isstruct.IsReadOnly)
            {
                isstruct.Set(0);
            }
        }

        /// <summary>
        /// Moves the beam by replacing both ends. The old model element is queued for deletion, and
        /// Id -1 marks the beam as not yet placed.
        /// </summary>
        internal void Move(XYZ start, XYZ end)
        {
            base.Start = start;
            base.End = end;
            BeamSystemFace.RoofGeometry.DeletedElements.Add(Id);
            instance = null;
            Id = -1;
        }
    }
}
