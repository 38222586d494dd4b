/*
 * Specializes an edge into a hip or valley rafter. It copies an existing edge, marks it internal,
 * and keeps its pitch, a cutting length, two cut values, and a rafter type that decides how the
 * ends are cut. SetParameters first lets the ridges at either end act on this element, then runs
 * the base writer and rewrites the family parameters with its own choices, so its values are the
 * ones that remain. GetHipAngles derives two end angles from a given angle and the neighbouring
 * edge's type. Hip fixes the edge type to Hip and supplies labels.
 */
using System;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;
using REX.WoodenConstruction.Enums;

namespace REX.WoodenConstruction.Main.ConcreteElements
{
    [Serializable]
    class HipValley : EdgePosition, ISerializable
    {
        /// <summary>
        /// Ridges meeting this rafter at its start and end. When set, SetParameters calls them with
        /// this element before any parameter is written.
        /// </summary>
        internal Ridge startRidge;
        internal Ridge endRidge;
        private double hCut;
        private double endCut;
        private RafterTypeEnum hipValleyType;
        /// <summary>
        /// Pitch in angle units and cutting in length units. Both fields are fixed references whose
        /// values change through Base, Interface or Display.
        /// </summary>
        private readonly RexValue slope = new RexValue(REX.Common.REXUnits.EnumUnits.Dimensions_Angle);
        private readonly RexValue cutting = new RexValue(REX.Common.REXUnits.EnumUnits.Dimensions_Length);

        /// <summary>
        /// The base copy constructor takes the geometry and faces. The pitch is then derived from
        /// Direction, and slopes are recomputed only if both faces came along.
        /// </summary>
        internal HipValley(EdgePosition position) : base(position)
        {
            IsInternal = true;
            InitSlope();
            SetSlopes();
        }


        #region Serialization
       /// <summary>
       /// Reads the five extra values saved by GetObjectData below, on top of the base edge data.
       /// </summary>
       protected HipValley(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            hipValleyType = (RafterTypeEnum)info.GetValue("hipValleyType", typeof(RafterTypeEnum));
            slope.Base = info.GetDouble("Slope");
            cutting.Base = info.GetDouble("Cutting");
            hCut = info.GetDouble("hCut");
            endCut = info.GetDouble("endCut");
        }

        /// <summary>
        /// Listing ISerializable again on this class maps the interface to this hiding method.
        /// Serialization therefore writes the base fields and then these five.
        /// </summary>
        new public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("hipValleyType", hipValleyType);
            info.AddValue("Slope", slope.Base);
            info.AddValue("Cutting", cutting.Base);
            info.AddValue("hCut", hCut);
            info.AddValue("endCut", endCut);
        }
        #endregion
        /// <summary>
        /// Same ends in either orientation, within Revit's IsAlmostEqualTo tolerance.
        /// </summary>
        internal bool IsAlmostEqual(EdgePosition edge)
        {
            return (Start.IsAlmostEqualTo(edge.Start) && End.IsAlmostEqualTo(edge.End)) || (Start.IsAlmostEqualTo(edge.End) && End.IsAlmostEqualTo(edge.Start));
        }

        public RexValue Slope
        {
            get { return slope; }
        }

        public double HCut
        {
            get { return hCut; }
            set
            {
                hCut = value;
                OnPropertyChanged("HCut");
            }
        }

        public double EndCut
        {
            get { return endCut; }
            set
            {
                endCut = value;
                OnPropertyChanged("EndCut");
            }
        }

        internal RexValue Cutting
        {
            get { return cutting; }
        }

        /// <summary>
        /// Height divided by the cosine of the pitch, converted to display units. For example,
        /// height 0.2 at a pitch of 60 degrees gives 0.4 before conversion.
        /// </summary>
        internal double MaximumCutting
        {
            get { return RexValue.ConvertLengthInterfaceToDisplayValue(Height.Interface / Math.Cos(slope.Interface)); }
        }

        public double DisplayCutting
        {
            get { return cutting.Display; }
            set
            {
                cutting.Display = value;
                OnPropertyChanged("DisplayCutting");
            }
        }

        public RafterTypeEnum HipValleyType
        {
            get { return hipValleyType; }
            set { hipValleyType = value; }
        }

        /// <summary>
        /// Both angles default to 0 and stay 0 for ridges. For a hip at 2π/3 the angle is obtuse,
        /// so left is π/3, and right is π/6 when the second edge is a hip and −π/3 otherwise. At
        /// π/3, left is π/6 and right is −π/6.
        /// </summary>
        internal void GetHipAngles(double ang, EdgePosition second, out double leftAng, out double rightAng)
        {
            leftAng = 0;
            rightAng = 0;

            if (Type == EdgeType.Hip)
            {
                leftAng = Math.PI - ang;
                bool isObtuse = ang > Math.PI / 2;
                if (isObtuse)
                {
                    leftAng = Math.PI - ang;
                    if (second != null && second.Type == EdgeType.Hip)
                    {
                        rightAng = ang - Math.PI / 2;
                    }
                    else
                        rightAng = -leftAng;
                }
                else
                {
                    leftAng = Math.PI / 2 - ang;
                    rightAng = -leftAng;
                }

                return;
            }

            // For a valley the left angle is π/2 minus ang. A neighbouring hip gives a right angle
            // of π/2 minus the plan angle between the two edges, or 0 when that angle reaches π.
            // Otherwise the right angle mirrors the left.
            if (Type == EdgeType.Valley)
            {
                leftAng = Math.PI / 2 - ang;
                if (second != null && second.Type == EdgeType.Hip)
                {
                    double localAng = CalculateAngle(second);
                    rightAng = localAng < Math.PI ? Math.PI / 2 - localAng : 0;
                }
                else
                {
                    rightAng = -leftAng;
                }
                return;
            }
        }

        protected override void SetSlopes()
        {
            if (leftFace != null && rightFace != null)
            {
                XYZ beamLine = Direction.CrossProduct(new XYZ(-Direction.Y, Direction.X, 0));
                LeftSlope = beamLine.AngleTo(leftFace.Normal);
                RightSlope = beamLine.AngleTo(rightFace.Normal);
            }
        }

        /// <summary>
        /// The base writer runs first and most parameters are written again here, so this method's
        /// values stand. Beta is 0 for rafters without end cut, and c_cut carries the cutting only
        /// for the end-cut type. A1 and A2 receive _A2 and _A1, Ei1 and Ei2 receive LeftSlope and
        /// RightSlope, and the mark gets the short label.
        /// </summary>
        internal override void SetParameters(Extension ext, Element element)
        {
            if (startRidge != null)
                startRidge.CalculateStartParameters(this);
            if (endRidge != null)
                endRidge.CalculateEndParameters(this);

            base.SetParameters(ext, element);

            XYZ direction = Direction;
            XYZ projection = Direction.SetZ(0);

            double angle = projection.AngleTo(direction);

            Parameter locParameter = element.get_Parameter("Alfa");
            if (locParameter != null)
                locParameter.Set(angle);

            locParameter = element.get_Parameter("Beta");
            double lAngle;
            if (locParameter != null)
            {
                lAngle = HipValleyType == RafterTypeEnum.WithoutEndCut ? 0 : -angle;
                locParameter.Set(lAngle);
            }

            locParameter = element.get_Parameter("b");
            if (locParameter != null)
                locParameter.Set(Width[UnitInterfaceEnum.Revit]);

            locParameter = element.get_Parameter("h");
            if (locParameter != null)
                locParameter.Set(Height[UnitInterfaceEnum.Revit]);

            locParameter = element.get_Parameter("c_cut");
            if (locParameter != null)
            {
                double cut = HipValleyType == RafterTypeEnum.EndCut ? Cutting.Interface : 0;
                locParameter.Set(cut);
            }

            locParameter = element.get_Parameter("A1");
            if (locParameter != null)
                locParameter.Set(_A2);

            locParameter = element.get_Parameter("A2");
            if (locParameter != null)
                locParameter.Set(_A1);

            locParameter = element.get_Parameter("A3");
            if (locParameter != null)
                locParameter.Set(_A3);

            locParameter = element.get_Parameter("A4");
            if (locParameter != null)
                locParameter.Set(_A4);

            locParameter = element.get_Parameter("Ei1");
            if (locParameter != null && rightFace != null)
                locParameter.Set(LeftSlope);

            locParameter = element.get_Parameter("Ei2");
            if (locParameter != null && leftFace != null)
                locParameter.Set(RightSlope);
            locParameter = element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);// label
            if (locParameter != null)
            {
                locParameter.Set(this.ShortLabel);
            }

            locParameter = element.get_Parameter((BuiltInParameter)(-1001574));
            if (locParameter != null && !locParameter.IsReadOnly)
                locParameter.Set(0);
        }

        /// <summary>
        /// Pitch as the angle between Direction and its plan projection. Direction (3,0,4) gives
        /// about 0.927 rad, roughly 53 degrees, and a level edge gives 0.
        /// </summary>
        internal void InitSlope()
        {
            XYZ projection = Direction.SetZ(0);
            slope.Base = Direction.AngleTo(projection);
        }
    }
    [Serializable]
    class Hip : HipValley, ISerializable
    {
        internal Hip(EdgePosition position) : base(position)
        {
            Type = EdgeType.Hip;
        }

        /// <summary>
        /// EdgePosition does not store Type when serializing, so both constructors set it here.
        /// </summary>
        protected Hip(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Type = EdgeType.Hip;
        }
        /// <summary>
        /// The explicit re-implementation forwards to HipValley's GetObjectData, so a hip saves the
        /// same data as its base.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Short form written to the model mark, such as "H 5" for element number 5; Label gives
        /// the long form.
        /// </summary>
        public override string ShortLabel
        {
            get { return string.Format("H {0}", ElementNumber); }
        }
        public override string Label
        {
            get { return string.Format("Hip rafter № {0}", ElementNumber); }
        }
    }
}
