/*
 * Represents a ridge beam: the roof edge where a left and a right roof face meet, and the Revit
 * beam instance built along it. Before angles or collars can be computed, CheckValley assigns each
 * hip or valley at the ridge ends to one of four slots and sets the back-reference on that hip or
 * valley, and CheckNodeAssociation adds it to the start or end node. CalculateStartParameters and
 * CalculateEndParameters then use those slots to set the hip's angle fields. Collar candidates are
 * pairs of rafters from the two faces whose ends meet on the ridge; UpdateCollars, CreateCollar
 * and the rafter-change handler keep the candidate and collar lists in step. Create places the
 * beam instance, computes its offsets and writes them, with the slopes and size, into the
 * instance's parameters.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using REX.WoodenConstruction.Enums;
using REX.WoodenConstruction.Main.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace REX.WoodenConstruction.Main.ConcreteElements
{
    /// <summary>
    /// Stores the four neighbouring hips or valleys, the collars, the nodes and the offsets.
    /// Serialization goes through an explicit ISerializable implementation.
    /// </summary>
    [Serializable]
    class Ridge : EdgePosition, ISerializable
    {
        #region ISerializable
        /// <summary>
        /// Writes the base data first and then this class's keys, which must match those read by
        /// the serialization constructor. The four valley slots and the candidate rafter pairs are
        /// not written.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("_ridgeType", _ridgeType);
            // Stores only the Base value of each RexValue, and the constructor assigns it back to
            // the same field.
            info.AddValue("h1", h1.Base);
            info.AddValue("h2", h2.Base);
            info.AddValue("HorizontalOffset", HorizontalOffset);
            info.AddValue("VerticalOffset", VerticalOffset);
            info.AddValue("_collars", _collars, _collars.GetType());
            info.AddValue("_startNode", _startNode, _startNode.GetType());
            info.AddValue("_endNode", _endNode, _endNode.GetType());
        }
        /// <summary>
        /// Reads the keys that GetObjectData writes; a missing key makes the matching info.Get call
        /// throw.
        /// </summary>
        protected Ridge(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            _ridgeType = (RidgeTypeEnum)info.GetValue("_ridgeType", typeof(RidgeTypeEnum));
            h1.Base = info.GetDouble("h1");
            h2.Base = info.GetDouble("h2");
            HorizontalOffset = info.GetDouble("HorizontalOffset");
            VerticalOffset = info.GetDouble("VerticalOffset");
            _collars = info.GetValue("_collars", typeof(List<Collar>)) as List<Collar>;
            _startNode = info.GetValue("_startNode", typeof(RidgeNode)) as RidgeNode;
            _endNode = info.GetValue("_endNode", typeof(RidgeNode)) as RidgeNode;
        }
        #endregion
        /// <summary>
        /// Slots for the hips or valleys at each ridge end, on the left or right face. Filled by
        /// CheckValley, read by the angle calculations and checked by IsCompleted.
        /// </summary>
        private EdgePosition endLeftValley;
        private EdgePosition endRightValley;
        private EdgePosition startLeftValley;
        private EdgePosition startRightValley;
        /// <summary>
        /// Holds the delegate to OnRafterChange, created once in the constructor.
        /// </summary>
        private EventHandler<RafterChangeEventArgs> onRafterChangeHandler;
        private double _horizontalPosition;

        /// <summary>
        /// Rafter pairs that could still take a collar; a pair is removed when a collar is created
        /// for it.
        /// </summary>
        private List<RafterPair> _rafterPairs = new List<RafterPair>();
        private List<Collar> _collars = new List<Collar>();
        /// <summary>
        /// Collars added by CreateCollar since the list was last emptied. Each one is also in
        /// _collars.
        /// </summary>
        private List<Collar> _newCollars = new List<Collar>();

        /// <summary>
        /// Hips or valleys that touch the ridge start and end points, filled by
        /// CheckNodeAssociation.
        /// </summary>
        RidgeNode _startNode = new RidgeNode();
        RidgeNode _endNode = new RidgeNode();

        RidgeTypeEnum _ridgeType = RidgeTypeEnum.BuildIn;

        /// <summary>
        /// Lengths used by CalculateHorizontalOffset: h1 for the left face, h2 for the right face.
        /// </summary>
        RexValue h1 = new RexValue(Common.REXUnits.EnumUnits.Dimensions_Length, Autodesk.REX.Common.REXInterfaceType.INTERNAL);
        RexValue h2 = new RexValue(Common.REXUnits.EnumUnits.Dimensions_Length, Autodesk.REX.Common.REXInterfaceType.INTERNAL);

        internal Ridge(EdgePosition position) : base(position)
        {
            Type = EdgeType.Ridge;
            IsInternal = true;
            onRafterChangeHandler = OnRafterChange;
        }

        internal RidgeNode StartNode { get { return _startNode; } }
        internal RidgeNode EndNode { get { return _endNode; } }
        /// <summary>
        /// True only when all four valley slots have been filled by CheckValley.
        /// </summary>
        internal bool IsCompleted { get { return endLeftValley != null && endRightValley != null && startLeftValley != null && startRightValley != null; } }
        internal RidgeTypeEnum RidgeType
        {
            get { return _ridgeType; }
            // Besides storing the type, the setter adds this element's Id to the roof geometry's
            // DeletedElements. When both faces are set, it sets RaftersProppedByRidge on both
            // faces, true only for the Propping type.
            set
            {
                _ridgeType = value;
                BeamSystemFace.RoofGeometry.DeletedElements.Add(Id);
                if(rightFace != null && leftFace != null)
                    leftFace.RaftersProppedByRidge = rightFace.RaftersProppedByRidge = value == RidgeTypeEnum.Propping;
            }
        }

        /// <summary>
        /// Lazily yields all left-face rafters and then all right-face rafters, skipping a face
        /// that is null.
        /// </summary>
        internal IEnumerable<RafterPosition> Rafters
        {
            get
            {
                if (leftFace != null)
                    foreach (var item in leftFace.Rafters)
                        yield return item;
                if (rightFace != null)
                    foreach (var item in rightFace.Rafters)
                        yield return item;
            }
        }
        /// <summary>
        /// Returns 0.0 when the right face is not set.
        /// </summary>
        internal double RightFaceSlope
        {
            get
            {
                if (rightFace != null)
                {
                    return rightFace.SlopeAngel.Interface;
                }
                return 0.0;
            }
        }
        /// <summary>
        /// Returns 0.0 when the left face is not set.
        /// </summary>
        internal double LeftFaceSlope
        {
            get
            {
                if (leftFace != null)
                {
                    return leftFace.SlopeAngel.Interface;
                }
                return 0.0;
            }
        }
        public double H1Display
        {
            get { return h1.Display; }
            // The change notification uses the name "H1", not the property name H1Display.
            set { h1.Display = value; OnPropertyChanged("H1"); }
        }
        public double H2Display
        {
            get { return h2.Display; }
            set { h2.Display = value; OnPropertyChanged("H2"); }
        }
        internal List<RafterPair> CollarCandidateList { get { return _rafterPairs; } }
        internal List<Collar> Collars { get { return _collars; } }
        internal List<Collar> NewCollars { get { return _newCollars; } }
        public double HorizontalPositoin { get { return _horizontalPosition; } set { _horizontalPosition = value; } }
        internal double VerticalOffset { get; set; }
        internal double HorizontalOffset { get; set; }
        public override string ShortLabel
        {
            get
            {
                return string.Format("Ri {0}", ElementNumber);
            }
        }
        public override string Label
        {
            get
            {
                return string.Format("Ridge beam № {0}", ElementNumber);
            }
        }
        /// <summary>
        /// Hides the base Start so that only internal code can set it; both the getter and the
        /// setter go to the base.
        /// </summary>
        public new XYZ Start { get { return base.Start; } internal set { base.Start = value; } }
        public new XYZ End { get { return base.End; } internal set { base.End = value; } }

        #region Method
        /// <summary>
        /// Rebuilds the candidate pairs from the current rafters, removes collars whose two rafter
        /// ends no longer meet, and then removes any candidate already covered by a remaining
        /// collar. The i-- after RemoveAt keeps the loop from skipping the element that moves into
        /// slot i.
        /// </summary>
        internal void UpdateCollars()
        {
            FindRafterPairs(CollarCandidateList);
            int pIndex = -1;
            for (int i = 0; i < Collars.Count; i++)
            {
                if (!Collars[i].LeftRafter.End.IsAlmostEqualTo(Collars[i].RightRafter.End))
                {
                    Collars.RemoveAt(i);
                    i--;
                }
            }
            foreach (Collar item in Collars)
            {
                // Finds the first candidate whose left rafter belongs to this collar. At most one
                // candidate is removed for each collar.
                pIndex = CollarCandidateList.FindIndex(pair => item.IsPartOfMe(pair.LeftRafter));
                if (pIndex != -1)
                {
                    CollarCandidateList.RemoveAt(pIndex);
                    pIndex = -1;
                }
            }
        }
        /// <summary>
        /// Only runs when this ridge is the edge's start ridge. The slot the edge sits in picks the
        /// opposite-side neighbour at the same ridge end and the order in which _A3 and _A4 are
        /// filled. Left slots and right slots use swapped orders, so the angle results keep a
        /// consistent meaning. An edge in none of the slots is left unchanged.
        /// </summary>
        internal void CalculateStartParameters(HipValley edge)
        {
            if (edge.startRidge == this)
            {
                double ridgeAngle = CalculateAngle(edge);

                if (ReferenceEquals(edge, startLeftValley))
                {
                    edge.GetHipAngles(ridgeAngle, startRightValley, out edge._A4, out edge._A3);
                }
                else if (ReferenceEquals(edge, startRightValley))
                {
                    edge.GetHipAngles(ridgeAngle, startLeftValley, out edge._A3, out edge._A4);
                }
                else if (ReferenceEquals(edge, endLeftValley))
                {
                    edge.GetHipAngles(ridgeAngle, endRightValley, out edge._A3, out edge._A4);
                }
                else if (ReferenceEquals(edge, endRightValley))
                {
                    edge.GetHipAngles(ridgeAngle, endLeftValley, out edge._A4, out edge._A3);
                }
            }
        }
        /// <summary>
        /// Mirror of CalculateStartParameters for an edge whose end ridge is this ridge: it fills
        /// _A1 and _A2, with the order again depending on the slot.
        /// </summary>
        internal void CalculateEndParameters(HipValley edge)
        {
            if (edge.endRidge == this)
            {
                double ridgeAngle = CalculateAngle(edge);

                if (ReferenceEquals(edge, startLeftValley))
                {
                    edge.GetHipAngles(ridgeAngle, startRightValley, out edge._A1, out edge._A2);
                }
                else if (ReferenceEquals(edge, startRightValley))
                {
                    edge.GetHipAngles(ridgeAngle, startLeftValley, out edge._A2, out edge._A1);
                }
                else if (ReferenceEquals(edge, endLeftValley))
                {
                    edge.GetHipAngles(ridgeAngle, endRightValley, out edge._A2, out edge._A1);
                }
                else if (ReferenceEquals(edge, endRightValley))
                {
                    edge.GetHipAngles(ridgeAngle, endLeftValley, out edge._A1, out edge._A2);
                }
            }
        }

        /// <summary>
        /// Adds the beam to the start node if either of its ends matches the ridge start; otherwise
        /// to the end node if either end matches the ridge end. A beam that touches neither end is
        /// ignored, and one that touches both goes only to the start node.
        /// </summary>
        internal void CheckNodeAssociation(HipValley beam)
        {
            if (Start.IsSimilar(beam.Start))
            {
                StartNode.Add(beam);
            }
            else if (Start.IsSimilar(beam.End))
            {
                StartNode.Add(beam);
            }
            else if (End.IsSimilar(beam.Start))
            {
                EndNode.Add(beam);
            }
            else if (End.IsSimilar(beam.End))
            {
                EndNode.Add(beam);
            }
        }

        /// <summary>
        /// Requires leftFace to be set. A valley found in the left face's edge loop goes into a
        /// left slot and any other valley into a right slot. The ridge is recorded as the valley's
        /// startRidge or endRidge, depending on which valley end touches the ridge.
        /// </summary>
        internal void CheckValley(HipValley valley)
        {
            if (Start.IsSimilar(valley.Start) || Start.IsSimilar(valley.End))
            {
                if (leftFace.EdgeLoop.IsInLoop(valley))
                {
                    startLeftValley = valley;
                }
                else
                {
                    startRightValley = valley;
                }
                if (Start.IsSimilar(valley.Start))
                {
                    valley.startRidge = this;
                }
                else
                {
                    valley.endRidge = this;
                }
            }
            else if (End.IsSimilar(valley.Start) || End.IsSimilar(valley.End))
            {
                if (leftFace.EdgeLoop.IsInLoop(valley))
                {
                    endLeftValley = valley;
                }
                else
                {
                    endRightValley = valley;
                }
                if (End.IsSimilar(valley.Start))
                {
                    valley.startRidge = this;
                }
                else
                {
                    valley.endRidge = this;
                }
            }
        }
        /// <summary>
        /// Clears the list, even when a face is missing. It then checks every left and right rafter
        /// combination and adds a pair, left first, wherever the two ends match.
        /// </summary>
        private void FindRafterPairs(List<RafterPair> list)
        {
            if (list != null)
            {
                list.Clear();
                if (leftFace != null && rightFace != null)
                {
                    foreach (var left in leftFace.Rafters)
                    {
                        foreach (var right in rightFace.Rafters)
                        {
                            if (left.End.IsSimilar(right.End))
                                list.Add(new RafterPair(left, right, this));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// BuildIn example with both slopes at 45 degrees, h1 = h2 = 0 and Width 0.5: the base
        /// offset is the smaller of each face's tallest rafter height divided by the cosine of its
        /// slope. With p = l = 0 and h = 0.5, the code adds 0.5*1*1/2 = 0.25, and VerticalOffset is
        /// 0. Rectangular example: a steeper slope of 30 degrees and Width 0.2 give tan(30°)*0.1 ≈
        /// 0.0577. Any other type gives 0. For BuildIn each face needs at least one rafter, because
        /// Max throws on an empty sequence.
        /// </summary>
        private void CalculateHorizontalOffset(Extension ext)
        {
            if (leftFace != null && rightFace != null)
            {
                if (_ridgeType == RidgeTypeEnum.BuildIn)
                {
                    HorizontalOffset = Math.Min(leftFace.Rafters.Max(rafter => rafter.Height.Interface) / Math.Cos(leftFace.SlopeAngel.Interface),
                        rightFace.Rafters.Max(rafter => rafter.Height.Interface) / Math.Cos(rightFace.SlopeAngel.Interface));
                    double ltan = Math.Tan(leftFace.SlopeAngel.Interface);
                    double rtan = Math.Tan(rightFace.SlopeAngel.Interface);

                    double p = h2.Interface / Math.Sin(rightFace.SlopeAngel.Interface);
                    double l = h1.Interface / Math.Sin(leftFace.SlopeAngel.Interface);
                    double h = Width.Interface - (p + l);

                    double of = h * rtan * ltan / (ltan + rtan);
                    HorizontalOffset += of;
                    VerticalOffset = 0.5 * (p - l);
                }
                else if (RidgeType == RidgeTypeEnum.Rectangular)
                {
                    double maxSlope = Math.Max(leftFace.SlopeAngel.Interface, rightFace.SlopeAngel.Interface);
                    HorizontalOffset = Math.Tan(maxSlope) * (Width.Interface * 0.5);
                }
                else
                {
                    HorizontalOffset = 0.0;
                }
            }
        }
        /// <summary>
        /// Moves the pair from the candidates into a new collar, records the collar as new, and
        /// then renumbers all collars in list order, so three collars become 1, 2 and 3.
        /// </summary>
        internal void CreateCollar(RafterPair pair, CollarConnectionEnum connType)
        {
            var collar = new Collar(-1, pair, connType);

            CollarCandidateList.Remove(pair);
            Collars.Add(collar);
            NewCollars.Add(collar);

            uint index = 1;
            foreach (var item in Collars)
            {
                item.ElementNumber = index;
                ++index;
            }
        }
        /// <summary>
        /// For any type except Without, creates the beam from a bound line between Start and End on
        /// the first level only if SetFamilyInstance left no instance; then it computes the offsets
        /// before writing the parameters. For Without, it drops the instance and sets Id to -1. The
        /// returned CreationState is returned as newly constructed.
        /// </summary>
        internal CreationState Create(Extension ext, Autodesk.Revit.ApplicationServices.Application app)
        {
            var doc = new UIApplication(app).ActiveUIDocument.Document;
            var result = new CreationState();
            SetFamilyInstance(doc);
            if (RidgeType != RidgeTypeEnum.Without)
            {
                if (instance == null)
                {
                    var line = app.Create.NewLine(Start, End, true);
                    instance = doc.Create.NewFamilyInstance(line, ext.Data.RidgeBeam, ext.Data.Levels[0], StructuralType.Beam);
                    ext.SetHost(instance);
                }
                CalculateHorizontalOffset(ext);
                SetParameters(ext, instance);
            }
            else
            {
                instance = null;
                Id = -1;
            }
            return result;
        }
        /// <summary>
        /// A moved rafter is first unlinked and then paired again at its new position; a deleted
        /// rafter is only unlinked.
        /// </summary>
        private void OnRafterChange(object sender, RafterChangeEventArgs e)
        {
            switch (e.State)
            {
                case ElementState.Created:
                    TryMakeRafterPair(e.Rafter);
                    break;
                case ElementState.Moved:
                    Clear(e.Rafter);
                    TryMakeRafterPair(e.Rafter);
                    break;
                case ElementState.Deleted:
                    Clear(e.Rafter);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// If the rafter's adjacent collar is in Collars, only that collar is removed. Otherwise
        /// the first candidate pair containing the rafter is removed.
        /// </summary>
        private void Clear(RafterPosition rafter)
        {
            if (rafter.AdjacentCollar != null && Collars.Contains(rafter.AdjacentCollar))
            {
                Collars.Remove(rafter.AdjacentCollar);
            }
            else
            {
                RafterPair pair = null;
                foreach (var item in CollarCandidateList)
                {
                    if (item.IsPartOfMe(rafter))
                    {
                        pair = item;
                        break;
                    }
                }
                if (pair != null)
                    _rafterPairs.Remove(pair);
            }
        }
        /// <summary>
        /// Pairs the rafter with the first rafter on the opposite face whose end matches. The pair
        /// is always ordered left first, so the arguments swap when the opposite face is the left
        /// one. A rafter whose face is neither side is ignored.
        /// </summary>
        private void TryMakeRafterPair(RafterPosition rafter)
        {
            BeamSystemFace face = null;
            if ((face = GetOpositiveFace(rafter.ParentFace)) != null)
            {
                bool isLefttToRight = ReferenceEquals(leftFace, face);
                foreach (var item in face.Rafters)
                {
                    if (rafter.End.IsSimilar(item.End))
                    {
                        _rafterPairs.Add(isLefttToRight ? new RafterPair(item, rafter, this) : new RafterPair(rafter, item, this));
                        break;
                    }
                }
            }
        }
        internal void SetCollars()
        {
            foreach (var item in Collars)
            {
                item.TrySetRafters(this);
            }
        }
        /// <summary>
        /// Takes the first rafter on each face whose end matches the common point. Returns true
        /// only when both are found, and false if either face is missing.
        /// </summary>
        internal bool FindRaftes(XYZ common, out RafterPosition left, out RafterPosition right)
        {
            left = null;
            right = null;
            if (leftFace != null && rightFace != null)
            {
                foreach (var item in leftFace.Rafters)
                {
                    if (item.End.IsSimilar(common))
                    {
                        left = item;
                        break;
                    }
                }
                foreach (var item in rightFace.Rafters)
                {
                    if (item.End.IsSimilar(common))
                    {
                        right = item;
                        break;
                    }
                }
                return (left != null && right != null);
            }
            return false;
        }
        /// <summary>
        /// Returns null when the face is neither the left nor the right face.
        /// </summary>
        private BeamSystemFace GetOpositiveFace(BeamSystemFace face)
        {
            if (ReferenceEquals(leftFace, face))
            {
                return rightFace;
            }
            else if (ReferenceEquals(rightFace, face))
            {
                return leftFace;
            }
            return null;
        }
        internal void PlugInFaceEvent() { AfterSetFaces(); }
        internal void PlugOutFaceEvent() { BeforeSetFaces(); }
        protected override void AfterSetFaces()
        {
        }
        protected override void BeforeSetFaces()
        {
        }
        #endregion
        /// <summary>
        /// Ei1 and Ei2 receive 0 for the Rectangular and Without types and the face slope
        /// otherwise. Each is written only when that face exists. HorizontalOffset goes into
        /// "Zoffset" and VerticalOffset into "Hoffset". Cost is set to 0 only when the parameter is
        /// writable.
        /// </summary>
        internal override void SetParameters(Extension ext, Autodesk.Revit.DB.Element element)
        {
            XYZ xdir = Direction;
            XYZ zdir = Direction.SetZ(0d);
            double a = zdir.AngleTo(xdir);
            Parameter param = null;

            param = element.get_Parameter(Common.REXBuiltInPrarameter.FAMILY_WIDTH.Value);
            if (param != null)
                param.Set(this.Width.Interface);

            param = element.get_Parameter(Common.REXBuiltInPrarameter.FAMILY_HEIGTH.Value);
            if (param != null)
                param.Set(this.Height.Interface);

            double tmp;
            param = element.get_Parameter("Ei1");
            if (param != null)
            {
                if (leftFace != null)
                {
                    tmp = ((this._ridgeType == RidgeTypeEnum.Rectangular || this.RidgeType == RidgeTypeEnum.Without)) ? 0.0 : this.LeftSlope;
                    param.Set(tmp);
                }
            }
            param = element.get_Parameter("Ei2");
            if (param != null)
            {
                if (rightFace != null)
                {
                    tmp = ((this._ridgeType == RidgeTypeEnum.Rectangular || this.RidgeType == RidgeTypeEnum.Without)) ? 0.0 : this.RightSlope;
                    param.Set(tmp);
                }
            }
            param = element.get_Parameter("Zoffset");
            if (param != null)
                param.Set(this.HorizontalOffset);

            param = element.get_Parameter("Hoffset");
            if (param != null)
                param.Set(this.VerticalOffset);

            param = element.get_Parameter(Common.REXBuiltInPrarameter.ALL_MODEL_DESCRIPTION.Value);
            if (param != null)
                param.Set(this.ShortLabel);

            param = element.get_Parameter(Common.REXBuiltInPrarameter.ALL_MODEL_COST.Value);
            if (param != null && !param.IsReadOnly)
                param.Set(0);
        }

        internal override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
    }


    #region RidgeNode
    /// <summary>
    /// Класс реализующий связь между конькам и лещадями
    /// </summary>
    [Serializable]
    class RidgeNode : List<HipValley>
    {
        /// <summary>
        /// Used by the Ridge field initialisers that create empty start and end nodes.
        /// </summary>
        public RidgeNode() : base() { }
    }
    #endregion
}
