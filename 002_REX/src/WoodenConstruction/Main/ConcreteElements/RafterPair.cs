/*
 * Describes the line joining a left and a right rafter of one ridge at a chosen height, which a
 * collar beam follows. The shorter rafter is the reference: its end point is kept as the common
 * point, and its end heights bound the insert positions. Setting InsertPosition turns the display
 * value into a model height. That height is measured from SelectedLevel when a level is chosen, or
 * down from the reference rafter's end otherwise, and Start and End are moved onto the rafters
 * there. After deserialization, TrySetRafters finds the rafters again from the common point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace REX.WoodenConstruction.Main.ConcreteElements
{
    using REX.WoodenConstruction.Main.Abstract;
    using REX.WoodenConstruction.Main.ExtensionImplementation.Concrete_elements;
    using REX.WoodenConstruction.Serialization;

    [Serializable]
    class RafterPair : LinearElement,ICollar, ISerializable
    {
        internal RafterPair(RafterPosition left, RafterPosition right, Ridge parent)
            : base(-1)
        {
            // The shorter rafter becomes the reference; on equal lengths it is the left one.
            _refRafter = left.Length > right.Length ? right : left;

            Parent = parent;
            LeftRafter = left;
            RightRafter = right;

            // Width and height take their minimum separately: widths 0.10 and 0.12 with heights
            // 0.20 and 0.18 give 0.10 by 0.18.
            Width.Base = Math.Min(left.Width.Base, right.Width.Base);
            Height.Base = Math.Min(left.Height.Base, right.Height.Base);

            // Kept so the rafters can be found again by position once serialization has dropped
            // them.
            commonPoint = _refRafter.End;
        }

        #region ISerializable members
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Id", Id);

            info.AddValue("WidthBase", Width.Base);
            info.AddValue("HeightBase", Height.Base);

            info.AddValue("Start", new XYZ(Start));
            info.AddValue("End", new XYZ(End));

            info.AddValue("commonPoint", new XYZ(commonPoint));

            info.AddValue("_insertPosition", _insertPosition.Base);
            info.AddValue("_maxPosition", _maxPosition.Base);
            info.AddValue("_minPosition", _minPosition.Base);

            info.AddValue("BasePosition", BasePosition);

            // Stores the level as an index into the static Levels list, -1 when no level is
            // selected or it is absent; Levels must be set whenever a level is selected.
            _levelIdx = SelectedLevel == null ? -1 : Levels.IndexOf(SelectedLevel);
            info.AddValue("_levelIdx", _levelIdx);
        }

        /// <summary>
        /// LeftRafter, RightRafter, Parent and the reference rafter stay null here. Until
        /// TrySetRafters succeeds, MinPosition and MaxPosition return the loaded values, and
        /// setting InsertPosition needs the rafters.
        /// </summary>
        protected RafterPair(SerializationInfo info, StreamingContext context) : base(-1)
        {
            Id = info.GetInt32("Id");

            Width.Base = info.GetDouble("WidthBase");
            Height.Base = info.GetDouble("HeightBase");

            Type t = typeof(XYZ);
            Start = (Autodesk.Revit.DB.XYZ)(info.GetValue("Start", t) as XYZ);
            End = (Autodesk.Revit.DB.XYZ)(info.GetValue("End", t) as XYZ);

            commonPoint = (Autodesk.Revit.DB.XYZ)(info.GetValue("commonPoint", t) as XYZ);

            _insertPosition.Base = info.GetDouble("_insertPosition");
            _maxPosition.Base = info.GetDouble("_maxPosition");
            _minPosition.Base = info.GetDouble("_minPosition");

            BasePosition = info.GetDouble("BasePosition");

            _levelIdx = info.GetInt32("_levelIdx");

            // An index outside the current list leaves SelectedLevel null, for example a stored 3
            // with two levels loaded.
            if (_levelIdx >= 0 && _levelIdx < Levels.Count)
            {
                SelectedLevel = Levels[_levelIdx];
            }
        }
        #endregion
  
        internal void TrySetRafters(Ridge parent)
        {
            Parent = parent;
            RafterPosition left, right;
            // When no rafters match the common point, the previous links are kept, which are null
            // after loading, while Parent is still replaced.
            if (parent.FindRaftes(CommonPoint, out left, out right))
            {
                LeftRafter = left;
                RightRafter = right;
                _refRafter = LeftRafter.Length > RightRafter.Length ? RightRafter : LeftRafter;
            }
        }

        public Autodesk.Revit.DB.Level SelectedLevel { get; set; }
        /// <summary>
        /// Shared by all pairs as the lookup list for saving SelectedLevel as an index.
        /// </summary>
        internal static List<Autodesk.Revit.DB.Level> Levels { get; set; }
        internal Autodesk.Revit.DB.XYZ CommonPoint { get { return commonPoint; } }

        internal RafterPosition LeftRafter { get; private set; }
        internal RafterPosition RightRafter { get; private set; }

        public double MinPosition
        {
            get
            {
                // Recomputed on each read once a reference rafter exists; a rafter start at Z 3.0
                // over a level at 1.0 gives 2.0 in model units before display conversion.
                if (_refRafter != null)
                {
                    if (SelectedLevel != null)
                    {
                        _minPosition.Interface = _refRafter.Start.Z - SelectedLevel.Elevation;
                    }
                    else
                    {
                        _minPosition.Interface = 0;
                    }
                }
                return _minPosition.Display;
            }
        }

        public double MaxPosition
        {
            get
            {
                // Without a level the maximum is the rafter's rise; for example, a start at Z 3.0
                // and an end at 7.0 give 4.0.
                if (_refRafter != null)
                {
                    if (SelectedLevel != null)
                    {
                        _maxPosition.Interface = _refRafter.End.Z - SelectedLevel.Elevation;
                    }
                    else
                    {
                        _maxPosition.Interface = _refRafter.End.Z - _refRafter.Start.Z;
                    }
                }
                return _maxPosition.Display;
            }
        }

        /// <summary>
        /// Model height of the collar line, written by the InsertPosition setter and serialized
        /// directly.
        /// </summary>
        internal double BasePosition {get; set;}

        internal double BaseRidgePosition { get { return _refRafter.End.Z; } }

        #region Update

        internal double InsertPosition 
        {
            get
            {
                return _insertPosition.Display;
            }
            set
            {
                // The display value is stored first so its Interface conversion can be read below.
                _insertPosition.Display = value;

                double delta = 0;
                // With a level at elevation 2.0 and an insert of 3.5, delta is 5.5; without a
                // level and a reference end at Z 7.0, the same insert gives 7.0 - 3.5 = 3.5.
                if (SelectedLevel != null)
                {
                    delta += SelectedLevel.Elevation;
                    delta += _insertPosition.Interface;
                }
                else
                {
                    delta += _refRafter.End.Z - _insertPosition.Interface;
                }
                BasePosition = delta;
                Start = LeftRafter.GetPoint(delta);
                End = RightRafter.GetPoint(delta);
            }
        }
        #endregion
 
        internal Ridge Parent { get; private set; }
        
        private Autodesk.Revit.DB.XYZ commonPoint;

        private int _levelIdx = -1;
        private RexValue _insertPosition = new RexValue(REX.Common.REXUnits.EnumUnits.Dimensions_Length,
            Autodesk.REX.Common.REXInterfaceType.Display);

        private RexValue _maxPosition = new RexValue(REX.Common.REXUnits.EnumUnits.Dimensions_Length,
            Autodesk.REX.Common.REXInterfaceType.Display);

        private RexValue _minPosition = new RexValue(REX.Common.REXUnits.EnumUnits.Dimensions_Length,
            Autodesk.REX.Common.REXInterfaceType.Display);

        private RafterPosition _refRafter;

        internal bool IsPartOfMe(RafterPosition rafter)
        {
            // Compares end points only, within IsSimilar's tolerance, so any rafter ending where
            // either rafter of this pair ends counts.
            return this.LeftRafter.End.IsSimilar(rafter.End) || RightRafter.End.IsSimilar(rafter.End);
        }
    }
}
