/*
 * Models a girder beam laid along a beam system face between optional start and end hips or
 * valleys, and places it in Revit as a structural family instance. The parent face supplies the
 * rafters, the display position, movement, and the MinPos/MaxPos limits that are recomputed when
 * SelectedLevel is set. Serialization stores the hips, valleys and level as list indices.
 * Deserialization resolves the level at once, while SetParent and SetHipValley must run afterwards
 * to reattach the face and the hips or valleys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Runtime.Serialization;

namespace REX.WoodenConstruction.Main.ConcreteElements
{
    [Serializable]
    internal class Grider : REX.WoodenConstruction.Main.Abstract.LinearElement, ISerializable
    {
        /// <summary>
        /// Indices into the roof's hip/valley list and the extension's level list, where -1 means
        /// none; they carry the links from serialization to SetHipValley.
        /// </summary>
        private int startHVIdx = -1, endHVIdx = -1, _levelIndex;
        private BeamSystemFace _beamSystem;
        public HipValley StartHipValley { get; protected set; }
        public HipValley EndHipValley { get; protected set; }
        private RexValue _h1 = new RexValue(REX.Common.REXUnits.EnumUnits.Dimensions_Length);
        private Level _level;

        /// <summary>
        /// A face is required and its absence throws ApplicationException; the start and end hips
        /// or valleys may be null.
        /// </summary>
        internal Grider(int id, BeamSystemFace bsf, HipValley start, HipValley end)
            : base(id)
        {
            if (bsf == null)
            {
                throw new System.ApplicationException();
            }
            _beamSystem = bsf;
            StartHipValley = start;
            EndHipValley = end;
        }

        /// <summary>
        /// Restores values only: _beamSystem stays null and the hips or valleys stay unset until
        /// SetParent and SetHipValley run. MinPos and MaxPos are read back as stored rather than
        /// recomputed.
        /// </summary>
        protected Grider(SerializationInfo info, StreamingContext context)
            : base(-1)
        {

            Id = info.GetInt32("Id");
            Width.Base = info.GetDouble("WidthBase");
            Height.Base = info.GetDouble("HeightBase");
            ElementNumber = info.GetUInt32("ElementNumber");
            _h1.Base = info.GetDouble("_h1");
            BasePosition = info.GetDouble("BasePosition");
            Offset = info.GetDouble("Offset");
            MinPos = info.GetDouble("MinPos");
            MaxPos = info.GetDouble("MaxPos");

            Type t = typeof(REX.WoodenConstruction.Serialization.XYZ);
            Start = info.GetValue("Start", t) as REX.WoodenConstruction.Serialization.XYZ;
            End = info.GetValue("End", t) as REX.WoodenConstruction.Serialization.XYZ;

            startHVIdx = info.GetInt32("startHVIdx");
            endHVIdx = info.GetInt32("endHVIdx");

            _levelIndex = info.GetInt32("_levelIndex");
            // An index outside the current level list, such as the -1 written for a girder without
            // a level, leaves no level selected. The field is assigned directly, so the
            // SelectedLevel setter and its limit update are bypassed.
            if (_levelIndex > -1 && _levelIndex < RexValue.Ext.Data.Levels.Count)
            {
                _level = RexValue.Ext.Data.Levels[_levelIndex];
            }
            else
            {
                _level = null;
            }

        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // When the girder has already been placed, Id is refreshed from the Revit element id
            // before it is written.
            if (instance != null)
            {
                Id = instance.Id.IntegerValue;
            }
            info.AddValue("Id", Id);
            info.AddValue("WidthBase", Width.Base);
            info.AddValue("HeightBase", Height.Base);
            info.AddValue("ElementNumber", ElementNumber);
            info.AddValue("_h1", _h1.Base);
            info.AddValue("BasePosition", BasePosition);
            info.AddValue("Offset", Offset);
            info.AddValue("MinPos", MinPos);
            info.AddValue("MaxPos", MaxPos);

            // Endpoints are stored through the REX.WoodenConstruction.Serialization.XYZ wrapper,
            // which is the type the deserializing constructor reads back.
            info.AddValue("Start", new REX.WoodenConstruction.Serialization.XYZ(Start));
            info.AddValue("End", new REX.WoodenConstruction.Serialization.XYZ(End));

            // IndexOf gives -1 for a hip or valley that is no longer in the roof geometry, the
            // same value stored for none, so both cases restore to null.
            startHVIdx = StartHipValley != null ? RexValue.Ext.Data.RoofGeometry.HipValleyPositons.IndexOf(StartHipValley) : -1;
            endHVIdx = EndHipValley != null ? RexValue.Ext.Data.RoofGeometry.HipValleyPositons.IndexOf(EndHipValley) : -1;
            info.AddValue("startHVIdx", startHVIdx);
            info.AddValue("endHVIdx", endHVIdx);

            _levelIndex = SelectedLevel != null ? RexValue.Ext.Data.Levels.IndexOf(SelectedLevel) : -1;
            info.AddValue("_levelIndex", _levelIndex);
        }

        internal void SetParent(BeamSystemFace bsf)
        {
            _beamSystem = bsf;
        }

        internal void SetHipValley(List<HipValley> listHV)
        {
            // A null or empty list leaves the current hips or valleys as they are instead of
            // clearing them.
            if (listHV != null && listHV.Count > 0)
            {
                StartHipValley = GetHV(startHVIdx, listHV);
                EndHipValley = GetHV(endHVIdx, listHV);
            }
        }

        private HipValley GetHV(int idx, List<HipValley> listHV)
        {
            // Out-of-range indices, including -1, give null.
            if (idx >= 0 && idx < listHV.Count)
            {
                return listHV[idx];
            }
            return null;
        }

        public LinkedList<RafterPosition> Rafters
        {
            get { return _beamSystem.Rafters; }
        }

        internal double DisplayPosition
        {
            // Position as shown to the user, computed by the parent face from the stored
            // BasePosition and the current level.
            get { return _beamSystem.CalculatDisplayGirderPosition(BasePosition, SelectedLevel); }
        }

        internal double MinPos { get; private set; }

        internal double MaxPos { get; private set; }

        internal BeamSystemFace ParentFace
        {
            get
            {
                return _beamSystem;
            }
        }

        public RexValue H1
        {
            get { return _h1; }
        }

        internal Level SelectedLevel
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
                // Limits can be refreshed only once a parent face is attached; without one, MinPos
                // and MaxPos keep their previous values.
                if (_beamSystem != null)
                {
                    double minOffset, maxOffset;
                    _beamSystem.UpdateGirderLimitations(out minOffset, out maxOffset, _level);

                    this.MinPos = minOffset;
                    this.MaxPos = maxOffset;

                }
            }
        }

        internal bool ContainEndPoint(XYZ xyz)
        {
            // Compares with tolerance through IsAlmostEqualTo, so a point close to either end also
            // counts.
            return Start.IsAlmostEqualTo(xyz) || End.IsAlmostEqualTo(xyz);
        }

        internal double BasePosition { get; set; }

        public override string ShortLabel
        {
            get
            {
                return string.Format("G {0}", ElementNumber);
            }
        }
        public override string Label
        {
            get
            {
                return string.Format("Grider beam № {0}", ElementNumber);
            }
        }


        // Offset измеряет разницу в высоте между кромкой нижнего ребра стропила и высотной позицией балки
        internal double Offset { get; private set; }

        internal int Create(Extension ext, Autodesk.Revit.ApplicationServices.Application app)
        {

            UIApplication uiapp = new UIApplication(app);
            Document doc = uiapp.ActiveUIDocument.Document;
            SetFamilyInstance(doc);

            // Scales the lowest rafter height by 1/cos of the slope; for example, a minimum height
            // of 0.2 at a 30° slope gives 0.2 / 0.866 ≈ 0.231. Min throws if the face has no
            // rafters.
            double minHeight = ParentFace.Rafters.Min((rafter) => { return rafter.Height.Interface; });
            Offset = minHeight / Math.Cos(_beamSystem.SlopeAngel.Interface);

            // A new instance is created only when there is none yet. It uses a bound line from
            // Start to End, the configured girder family symbol, the first level and the Beam
            // structural type. Parameters are written in both cases.
            if (instance == null)
            {
                FamilySymbol fs = ext.Data.GriderBeam;

                Line ln = app.Create.NewLine(Start, End, true);
                instance = doc.Create.NewFamilyInstance(ln, fs, ext.Data.Levels[0], Autodesk.Revit.DB.Structure.StructuralType.Beam);

                ext.SetHost(instance);

            }
            SetParameters(instance);
            // The return value is always -1.
            return -1;
        }

        internal IEnumerable<Grider> Move(double newPosition)
        {
            return ParentFace.MoveGrider(this, newPosition, this.SelectedLevel);
        }

        internal virtual void SetParameters(FamilyInstance element)
        {
            double a1 = 0, a2 = 0;

            // a2 comes from the start hip or valley and a1 from the end one. Each is π/2 minus the
            // angle between the beam axis and that hip or valley's direction after SetZ(0); a
            // perpendicular crossing gives 0, and an angle of π/3 gives π/6. A missing hip or
            // valley leaves its angle at 0.
            XYZ delta = this.End - this.Start;


            if (StartHipValley != null)
            {
                XYZ dir1 = new XYZ();
                dir1 = StartHipValley.Direction.SetZ(0);
                a2 = Math.PI / 2 - delta.AngleTo(dir1);
            }



            if (EndHipValley != null)
            {
                XYZ dir1 = EndHipValley.Direction.SetZ(0);
                a1 = Math.PI / 2 - delta.AngleTo(dir1);
            }


            Parameter param;
            // Each parameter is written only if the family defines it, so a family lacking B, H,
            // a1, a2 or Zoffset still receives the rest.
            param = element.get_Parameter("B");
            if (param != null)
            {
                param.Set(Width.Interface);
            }

            param = element.get_Parameter("H");
            if (param != null)
            {
                param.Set(Height.Interface);
            }

            param = element.get_Parameter("a1");
            if (param != null)
            {
                param.Set(a1);
            }

            param = element.get_Parameter("a2");
            if (param != null)
            {
                param.Set(a2);
            }

            param = element.get_Parameter("Zoffset");
            if (param != null)
            {
                param.Set(Offset);
            }

            param = element.get_Parameter(BuiltInParameter.YZ_JUSTIFICATION);
            // The justification is set to 0 only when the parameter exists and is writable.
            if (param != null && !param.IsReadOnly)
            {
                param.Set(0);
            }
        }
    }
}
