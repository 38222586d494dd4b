/*
 * Represents a collar beam spanning a pair of rafters. It is a LinearElement whose end points,
 * level and position all come from the RafterPair it wraps. The constructor links both rafters
 * back to the collar, and ClearRafters removes those links. Changing the connection type or the
 * position adds Id to BeamSystemFace.RoofGeometry.DeletedElements and drops the cached instance,
 * so the next Create builds a new family instance. Create first lets SetFamilyInstance look for an
 * instance and places one only when none is set; it then writes sizes, angles and mark through
 * SetParameters.
 */
using System;
using System.Runtime.Serialization;
using System.Linq;

namespace REX.WoodenConstruction.Main.ConcreteElements
{
    using REX.WoodenConstruction.Main.Abstract;
    using REX.WoodenConstruction.Main.ExtensionImplementation.Concrete_elements;
    using REX.WoodenConstruction.Enums;
    using REX.WoodenConstruction.Main;
    using Autodesk.Revit.ApplicationServices;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.DB.Structure;

    using REX.WoodenConstruction.Serialization;
    using REX.WoodenConstruction.Main.ExtensionImplementation;

    using XYZ = Autodesk.Revit.DB.XYZ;
    using SerialXYZ = REX.WoodenConstruction.Serialization.XYZ;
    
    [Serializable]
    class Collar : LinearElement, ICollar, ISerializable
    {
        /// <summary>
        /// The wrapped pair; nearly every property reads or writes through it, so it must be
        /// non-null for them.
        /// </summary>
        private RafterPair _pair;

        private CollarConnectionEnum _connType;

        public Collar(int id, RafterPair pair, CollarConnectionEnum conn)
            :base(id)
        {
            // Both rafters must already be set on the pair, since their AdjacentCollar is written
            // here.
            _pair = pair;
            _pair.LeftRafter.AdjacentCollar = this;
            _pair.RightRafter.AdjacentCollar = this;
            _connType = conn;

            // Sizes start as the pair's, which RafterPair takes as the smaller of the two rafters'
            // sizes.
            Width.Base = pair.Width.Base;
            Height.Base = pair.Height.Base;
        }

        #region ISerializable members
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Refreshes Id from the placed model element before saving, so the stored id follows
            // it when one exists.
            if (instance != null)
            {
                Id = instance.Id.IntegerValue;
            }

            info.AddValue("Id", Id);
            // Stores the pair itself; on load it is rebuilt through RafterPair's serialization
            // constructor.
            info.AddValue("_pair", _pair);
            info.AddValue("_connType", _connType);

            info.AddValue("WidthBase", Width.Base);
            info.AddValue("HeightBase", Height.Base);

            // End points are converted to the serialization XYZ type and cast back to the model
            // XYZ on load.
            info.AddValue("Start", new SerialXYZ(Start));
            info.AddValue("End", new SerialXYZ(End));
        }

        /// <summary>
        /// Starts from base(-1) and then overwrites Id. The rafter links and AdjacentCollar
        /// back-references are not restored here, so LeftRafter and RightRafter stay null until
        /// TrySetRafters is called with the owning ridge.
        /// </summary>
        protected Collar(SerializationInfo info, StreamingContext context) : base(-1)
        {
            Id = info.GetInt32("Id");
            _pair = info.GetValue("_pair", typeof(RafterPair)) as RafterPair;
            _connType = (CollarConnectionEnum) info.GetValue("_connType", typeof(CollarConnectionEnum));
            Width.Base = info.GetDouble("WidthBase");
            Height.Base = info.GetDouble("HeightBase");
            Type t = typeof(SerialXYZ);
            Start = (XYZ)(info.GetValue("Start", t) as SerialXYZ);
            End = (XYZ)(info.GetValue("End", t) as SerialXYZ);
        }
        #endregion

        internal Ridge Parent
        {
            get
            {
                // Null after deserialization until TrySetRafters sets the pair's parent, and both
                // labels read it.
                return _pair.Parent;
            }
        }

        public Level SelectedLevel
        {
            get
            {
                return _pair.SelectedLevel;
            }
            set
            {
                _pair.SelectedLevel = value;
            }
        }

        internal RafterPosition LeftRafter 
        {
            get
            {
                return _pair.LeftRafter;
            }
        }

        internal RafterPosition RightRafter
        {
            get
            {
                return _pair.RightRafter;
            }
        }

        internal CollarConnectionEnum ConnectionType
        {
            get
            {
                return _connType;
            }
            set
            {
                // Create picks the family symbol by connection type, so the old element is queued
                // for deletion and the instance cleared to force a rebuild with the new symbol.
                _connType = value;
                BeamSystemFace.RoofGeometry.DeletedElements.Add(Id);
                instance = null;
            }
        }

        public override XYZ Start
        {
            get
            {
                // The pair's Start and End are the points on its left and right rafters at the
                // current insert height.
                return _pair.Start;
            }
        }

        public override XYZ End
        {
            get
            {
                return _pair.End;
            }
        }

        public override string ShortLabel
        {
            get
            {
                // Ridge number 2 and collar number 3 give "C 2.3"; SetParameters also writes this
                // label to the Mark parameter.
                return string.Format("C {0}.{1}", Parent.ElementNumber, ElementNumber);
            }
        }

        public override string Label
        {
            get
            {
                return string.Format("Collar beam № {0}.{1}", Parent.ElementNumber, ElementNumber);
            }
        }

        internal double InsertPosition
        {
            get
            {
                return _pair.InsertPosition;
            }
            set
            {
                _pair.InsertPosition = value;
            }
        }

        internal double BasePosition 
        {
            get
            {
                return _pair.BasePosition;
            }
        }

        internal double BasePositionFromRidge
        {
            get
            {
                // Height from the collar's base up to the shorter rafter's end; for example, an
                // end at Z 6.0 and a base at 4.5 give 1.5.
                return _pair.BaseRidgePosition - _pair.BasePosition;
            }
        }

        public double MinPosition
        {
            get
            {
                return _pair.MinPosition;
            }
        }

        public double MaxPosition
        {
            get
            {
                return _pair.MaxPosition;
            }
        }

        internal void ClearRafters()
        {
            if (LeftRafter != null)
            {
                LeftRafter.AdjacentCollar = null;
            }

            if (RightRafter != null)
            {
                RightRafter.AdjacentCollar = null;
            }
        }

        internal int Create(Extension ext, Autodesk.Revit.ApplicationServices.Application app)
        {
            // Works on the active UI document, so a document must be open in the UI.
            UIApplication uiApp = new UIApplication(app);
            Document doc = uiApp.ActiveUIDocument.Document;

            this.SetFamilyInstance(doc);

            if (instance == null)
            {
                // UnderRafters uses the simple collar symbol; any other connection type uses the
                // double collar symbol.
                FamilySymbol symbol = ConnectionType == CollarConnectionEnum.UnderRafters ?
                    ext.Data.SimpleCollar : ext.Data.DoubleCollar;

                // A bound line between the pair's end points drives the beam, hosted on the first
                // entry of ext.Data.Levels.
                var curve = app.Create.NewLine(Start, End, true);

                instance = doc.Create.NewFamilyInstance(curve, symbol, ext.Data.Levels[0], StructuralType.Beam);

                ext.SetHost(instance);
            }

            // Runs for both new and found instances, so size, angle and label changes also reach
            // existing elements.
            SetParameters(ext, instance);

            return -1;
        }

        internal void SetParameters(Extension ext, FamilyInstance instance)
        {
            // The narrower rafter width is written as B.
            double delta = Math.Min(LeftRafter.Width.Interface, RightRafter.Width.Interface);

            Parameter par = instance.get_Parameter("b");
            if (par != null)
            {
                par.Set(Width.Interface);
            }

            par = instance.get_Parameter("h");
            if (par != null)
            {
                par.Set(Height.Interface);
            }

            par = instance.get_Parameter("B");
            if (par != null)
            {
                par.Set(delta);
            }

            par = instance.get_Parameter("Beta");
            if (par != null)
            {
                // Each angle is a rafter slope minus a right angle; for example, 2.0944 rad (120°)
                // gives 0.5236 rad (30°). Beta uses the left rafter and Alfa the right.
                double value = LeftRafter.SlopeInterface - (Math.PI / 2);
                par.Set(value);
            }

            par = instance.get_Parameter("Alfa");
            if (par != null)
            {
                double value = RightRafter.SlopeInterface - (Math.PI / 2);
                par.Set(value);
            }

            // Only the parameters for the current connection type are set; Front and Back each set
            // their same-named parameter to 0.
            if (ConnectionType == CollarConnectionEnum.UnderRafters)
            {
                par = instance.get_Parameter("oX_Str");
                if (par != null)
                {
                    par.Set(LeftRafter.HorizontalOffset);
                }
                par = instance.get_Parameter("oX_End");
                if (par != null)
                {
                    par.Set(RightRafter.HorizontalOffset);
                }
            }
            else if (ConnectionType == CollarConnectionEnum.Front)
            {
                par = instance.get_Parameter("Front");
                if (par != null)
                {
                    par.Set(0);
                }
            }
            else if (ConnectionType == CollarConnectionEnum.Back)
            {
                par = instance.get_Parameter("Back");
                if (par != null)
                {
                    par.Set(0);
                }
            }

            par = instance.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
            if (par != null)
            {
                par.Set(ShortLabel);
            }

            par = instance.get_Parameter(BuiltInParameter.STRUCTURAL_ELEVATION_AT_BOTTOM);
            // Skipped when the parameter is missing or read-only.
            if (par != null && !par.IsReadOnly)
            {
                par.Set(0);
            }
        }
        
        internal void TrySetRafters(Ridge parent)
        {
            if (_pair != null)
            {
                _pair.TrySetRafters(parent);
            }
        }

        internal void ChangeCollarPosition(double position, Autodesk.Revit.DB.Level level)
        {
            // Same rebuild trigger as the ConnectionType setter; the level is set before
            // InsertPosition because the pair's insert setter measures from SelectedLevel.
            BeamSystemFace.RoofGeometry.DeletedElements.Add(Id);
            instance = null;
            SelectedLevel = level;
            InsertPosition = position;
        }

        internal bool IsPartOfMe(RafterPosition rafter)
        {
            return _pair.IsPartOfMe(rafter);
        }

       public static implicit operator RafterPair(Collar collar)
        {
            // Lets a Collar be passed wherever a RafterPair is expected; null converts to null.
            if (collar != null)
            {
                return collar._pair;
            }
            else
            {
                return null;
            }
        }
    }
}
