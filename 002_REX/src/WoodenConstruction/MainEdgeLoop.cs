/*
 * Turns a Revit planar face into one outer boundary loop of edges plus a list of openings, and
 * models each opening's frame of beams between rafters. MainEdgeLoop keeps the loop with the
 * largest perimeter as its own items and wraps each other loop as a RoofOpening. All loops stay
 * searchable through allEdgeLoops for edge and neighbour lookups. A RoofOpening is bound to a
 * BeamSystemFace by Init, which finds its corners in the face's beam and girder axes and calls
 * Reftesh to pick the rafters on either side. UpdateOpening then places or moves the four
 * WindowFrameBeam pieces, and Create passes them on to each beam's Create. Both types serialize by
 * hand, and the loop's own items are added back only after the whole object graph is deserialized.
 */
namespace REX.WoodenConstruction {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Autodesk.Revit.ApplicationServices;
    using Autodesk.Revit.DB;
    using REX.WoodenConstruction.Main;
    using REX.WoodenConstruction.Main.Abstract;
    using REX.WoodenConstruction.Main.ConcreteElements;
    using REX.WoodenConstruction.Main.ExtensionImplementation.Interfaces;
    using REX.WoodenConstruction.Resources.Persisters;

    
    /// <summary>
    /// The list items are the outer loop's edges, chained by the constructor. Points are computed
    /// earlier, in Initialize, from the face's own edge order, so they are not affected by that
    /// reordering.
    /// </summary>
    [Serializable]
    public class MainEdgeLoop : List<EdgePosition>, IExtractable, ISerializable {
        /// <summary>
        /// Holds every face loop except the one with the longest perimeter. Each opening's Edges
        /// list is the same list object that is stored in allEdgeLoops.
        /// </summary>
        internal List<RoofOpening> Openings { get; set; }
        /// <summary>
        /// Highest Z among the corner points found in Initialize.
        /// </summary>
        internal double MaxZ { get; private set; }
        /// <summary>
        /// True when any outer-loop edge passes IsVertical.
        /// </summary>
        internal bool RoofEdge { get; private set; }
        internal XYZ Normal { get; private set; }

        /// <summary>
        /// Returns the live list, not a copy, so a caller that changes it changes this loop's
        /// corners.
        /// </summary>
        internal List<XYZHelper> Points { 
            get {
                return points; 
            } 
        }

        /// <summary>
        /// Every face loop in face order, the outer one included, so FindEdge and the before/after
        /// lookups also search the openings. The outer entry is the RoofOpening's own list, which
        /// AddRange copied into this object, so that entry keeps face order after the constructor
        /// chains this list.
        /// </summary>
        private List<List<EdgePosition>> allEdgeLoops = new List<List<EdgePosition>>();
        private List<XYZHelper> points = new List<XYZHelper>();

        /// <summary>
        /// Initialize must run first, because it fills the list that the chaining loop below
        /// reorders.
        /// </summary>
        public MainEdgeLoop(Autodesk.Revit.ApplicationServices.Application app, PlanarFace face) {
            Normal = face.Normal;
            Openings = new List<RoofOpening>();
            Initialize(app, face);

            // Remove followed by Insert leaves Count unchanged, so this length stays valid for the
            // whole pass.
            int length = Count;

            EdgePosition toPut;
            int i = 0;
            // Chains the loop so each edge is followed by the edge IsNext reports for it. The
            // match is moved to position i+1 and the scan continues from there. If no later edge
            // matches, i still advances so the scan moves on.
            while (i < length - 1) {
                int before = i;
                for (int j = i + 1; j < length; j++) {
                    if (this[i].IsNext(this[j])) {
                        toPut = this[j];
                        // Because j is greater than i, removing the match never shifts the element
                        // at i.
                        Remove(toPut);
                        i++;
                        Insert(i, toPut);
                        break;
                    }
                }
                if (i == before)
                    i++;
            }
        }

        #region serialization
        /// <summary>
        /// Objects read inside an ISerializable constructor may not be fully deserialized yet. The
        /// edges therefore wait in tmpThis, and AfterDeserialization adds them once the graph is
        /// complete.
        /// </summary>
        protected MainEdgeLoop(SerializationInfo info, StreamingContext context) {
            MaxZ = info.GetDouble("MaxZ");
            RoofEdge = info.GetBoolean("RoofEdge");
            Normal = (XYZ)(info.GetValue("Normal", typeof(Serialization.XYZ)) as Serialization.XYZ);
            tmpThis = info.GetValue("This", typeof(List<EdgePosition>)) as List<EdgePosition>;
            allEdgeLoops = info.GetValue("allEdgeLoops", typeof(List<List<EdgePosition>>)) as List<List<EdgePosition>>;
            points = info.GetValue("points", typeof(List<XYZHelper>)) as List<XYZHelper>;
            Openings = info.GetValue("Openings", typeof(List<RoofOpening>)) as List<RoofOpening>;
        }
        /// <summary>
        /// Writes a separate copy of the list contents under "This" next to the other fields. The
        /// copy is held in tmpThis until AfterSerialization drops it.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("MaxZ", MaxZ);
            info.AddValue("RoofEdge", RoofEdge);
            // Normal is written through the Serialization.XYZ wrapper and cast back to a Revit XYZ
            // when it is read.
            info.AddValue("Normal", new Serialization.XYZ(Normal));
            tmpThis = this.ToList();
            info.AddValue("This", tmpThis, tmpThis.GetType());
            info.AddValue("allEdgeLoops", allEdgeLoops, allEdgeLoops.GetType());
            info.AddValue("points", points, points.GetType());
            info.AddValue("Openings", Openings, Openings.GetType());
        }
        [OnSerialized]
        void AfterSerialization(StreamingContext context) {
            // Only the ToList copy is cleared here; the loop's own items are untouched.
            tmpThis.Clear();
            tmpThis = null;
        }
        [OnDeserialized]
        void AfterDeserialization(StreamingContext context) {
            // GetValue with "as" yields null when "This" is not a List of EdgePosition, and in
            // that case the loop stays empty.
            if (tmpThis != null) {
                AddRange(tmpThis);
                tmpThis.Clear();
                tmpThis = null;
            }
        }
        #endregion

        /// <summary>
        /// Even-odd ray test in the XY plane, casting a ray toward +X and ignoring Z. For the
        /// square (0,0),(2,0),(2,2),(0,2) and the point (1,1), only the right edge is counted, so
        /// the count is 1 and the point is inside. For (3,1), no edge has X at or beyond 3, so the
        /// count is 0 and the point is outside.
        /// </summary>
        internal bool IsInsidePolygon(XYZ point) {
            int counter = 0;
            double xinters;

            XYZ p = point.Clone();

            foreach (EdgePosition pos in this) {
                // The half-open Y range (min, max] counts a vertex shared by two edges only once.
                // Skipping horizontal edges also keeps the division on the next line from dividing
                // by zero.
                if (p.Y > Math.Min(pos.Start.Y, pos.End.Y) && p.Y <= Math.Max(pos.Start.Y, pos.End.Y) && p.X <= Math.Max(pos.Start.X, pos.End.X) && pos.Start.Y != pos.End.Y) {

                    // X at which the edge crosses the horizontal line through p.
                    xinters = (p.Y - pos.Start.Y) * (pos.End.X - pos.Start.X) / (pos.End.Y - pos.Start.Y) + pos.Start.X;
                    // A vertical edge needs no intersection: the X bound already checked places p
                    // on or left of it.
                    if (pos.Start.X == pos.End.X || p.X <= xinters)
                        counter++;
                }
            }
            if (counter % 2 == 0) return false;
            return true;
        }
        /// <summary>
        /// Builds a RoofOpening for every face loop, totals each loop's ApproximateLength, and
        /// takes the longest loop as the outer boundary.
        /// </summary>
        void Initialize(Autodesk.Revit.ApplicationServices.Application app, PlanarFace face) {
            RoofOpening maxPerimeterLoop = null;
            double maxPerimeter = 0;

            double localPerimeter;
            RoofOpening tmpLoop;
            EdgePosition localEdgePos;
            foreach (EdgeArray loop in face.EdgeLoops) {
                loop.ForwardIterator().Reset();
                localPerimeter = 0;
                tmpLoop = new RoofOpening();
                foreach (Edge edge in loop) {
                    localEdgePos = new EdgePosition(edge);
                    tmpLoop.Edges.Add(localEdgePos);
                    localPerimeter += edge.ApproximateLength;
                }
                allEdgeLoops.Add(tmpLoop.Edges);
                Openings.Add(tmpLoop);
                // The comparison is strict, so when perimeters are equal the earliest loop stays
                // the outer one.
                if (localPerimeter > maxPerimeter) {
                    maxPerimeterLoop = tmpLoop;
                    maxPerimeter = localPerimeter;
                }
            }

            // The outer loop leaves Openings but stays in allEdgeLoops.
            Openings.Remove(maxPerimeterLoop);
            AddRange(maxPerimeterLoop.Edges);

            int length = this.Count;
            // Pairs each edge with the next one and the last edge with the first. A pair with no
            // common point adds nothing, so Points can have fewer entries than there are edges.
            int j = 1;
            XYZ tmp = null;
            for (int i = 0; i < length; i++) {
                if (j >= length)
                    j = 0;
                tmp = this[i].GetCommonPoint(this[j]);
                if (tmp != null) {
                    points.Add(new XYZHelper(tmp));
                }
                j++;
            }
            MaxZ = points.Max(x => x.Point.Z);
            RoofEdge = IsRoofBorder();
        }
        bool IsRoofBorder() {
            foreach (EdgePosition pos in this) {
                if (IsVertical(pos))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Each component is checked against a tolerance of 1e-4. A direction of (0,0,1) counts as
        /// vertical; (0.001,0,1) does not.
        /// </summary>
        bool IsVertical(EdgePosition pos) {
            double prec = 0.0001;
            return Math.Abs(pos.Direction.Z) > prec && Math.Abs(pos.Direction.X) < prec && Math.Abs(pos.Direction.Y) < prec;
        }

        /// <summary>
        /// Delegates to the list method of the same name for each loop in turn. The first non-null
        /// hit wins, and null means no loop had a match.
        /// </summary>
        internal EdgePosition FindEdge(XYZ point) {
            EdgePosition res = null;
            foreach (List<EdgePosition> loop in allEdgeLoops) {
                res = loop.FindEdge(point);
                if (res != null)
                    break;
            }
            return res;
        }
        /// <summary>
        /// The neighbour is taken in the face order of whichever loop contains the edge, outer or
        /// opening.
        /// </summary>
        internal EdgePosition GetEdgeBefore(EdgePosition edge) {
            EdgePosition res = null;
            foreach (List<EdgePosition> loop in allEdgeLoops) {
                res = loop.GetEdgeBefore(edge);
                if (res != null)
                    break;
            }
            return res;
        }
        internal EdgePosition GetEdgeAfrer(EdgePosition edge) {
            EdgePosition res = null;
            foreach (List<EdgePosition> loop in allEdgeLoops) {
                res = loop.GetEdgeAfrer(edge);
                if (res != null)
                    break;
            }
            return res;
        }
        /// <summary>
        /// The start is the endpoint with the lower Z, and End when both are equal. The following
        /// edge is checked before the preceding one, and null is returned when neither touches the
        /// start.
        /// </summary>
        internal EdgePosition GetEdgeFromStart(EdgePosition edge) {
            XYZ start = edge.Start.Z < edge.End.Z ? edge.Start : edge.End;
            EdgePosition next = GetEdgeAfrer(edge);
            EdgePosition prev = GetEdgeBefore(edge);
            if (next.Start.IsSimilar(start) || next.End.IsSimilar(start)) 
                return next;
            if (prev.Start.IsSimilar(start) || prev.End.IsSimilar(start))
                return prev;
            return null;
        }

        /// <summary>
        /// Same test as the overload below, but with a caller-given tolerance passed to
        /// IsDuplicated.
        /// </summary>
        internal bool IsInLoop(EdgePosition pos, double prec) {
            foreach (EdgePosition edge in this) {
                if (pos.IsDuplicated(edge, prec))
                    return true;
            }
            return false;
        }
        internal bool IsInLoop(EdgePosition pos) {
            foreach (EdgePosition edge in this) {
                if (pos.IsDuplicated(edge))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// True as soon as one edge of mel duplicates an edge of this loop within prec, that is,
        /// when the two loops share an edge.
        /// </summary>
        internal bool WeAreNeighbors(MainEdgeLoop mel, double prec) {
            foreach (EdgePosition pos in mel) {
                if (IsInLoop(pos, prec))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Checks only mel's edges against this loop, so extra edges here do not matter and an
        /// empty mel gives true. The loop stops at the first edge with no XY match.
        /// </summary>
        internal bool IsAlmostEqualXY(MainEdgeLoop mel) {
            bool res = true;
            foreach (EdgePosition pos in mel) {
                res &= FindSimilarXY(pos);
                if (!res)
                    break;
            }
            return res;
        }
        private bool FindSimilarXY(EdgePosition edg) {
            foreach (EdgePosition pos in this) {
                if (pos.IsDuplicatedXY(edg))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Uses IsDuplicated with its default tolerance. RoofOpening.ContainCommonEdge calls it on
        /// another MainEdgeLoop.
        /// </summary>
        private bool FindSimilar(EdgePosition edg) {
            foreach (EdgePosition pos in this) {
                if (pos.IsDuplicated(edg))
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Keeps this[i] and deletes every other entry that IsDuplicated matches with it. After
        /// each removal j is decremented so the element shifted into slot j is tested, and length
        /// follows Count so neither loop runs past the end.
        /// </summary>
        private void RemoveDuplicate() {
            int length = Count;
            for (int i = 0; i < length; i++) {
                for (int j = 0; j < length; j++) {
                    if (j != i) {
                        if (this[i].IsDuplicated(this[j])) {
                            RemoveAt(j);
                            length = Count;
                            j--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Yields 2D points in the chained order of this list.
        /// </summary>
        List<System.Windows.Point> IExtractable.GetPoints() {
            return ExtractPoints(this);
        }
        
        [Serializable]
        internal class RoofOpening : Main.Abstract.Element, IExtractable, ISerializable {
            /// <summary>
            /// Raised at the end of UpdateOpening, once the frame beams have been rebuilt.
            /// </summary>
            internal event EventHandler OnVerticalSizeChange;
            protected WindowFrameBeam UpperVerticalBeam;
            protected WindowFrameBeam LowerVerticalBeam;
            protected WindowFrameBeam LeftBeam;
            protected WindowFrameBeam RigthBeam;

            XYZHelper HorMax { get; set; }
            XYZHelper HorMin { get; set; }
            XYZHelper VertMax { get; set; }
            XYZHelper VertMin { get; set; }
            internal XYZHelper UpperLeft { get; set; }
            internal XYZHelper LowerRight { get; set; }
            internal RafterPosition LeftRafter { get; set; }
            internal RafterPosition RightRafter { get; set; }
            internal double D1DisplayMax { get; private set; }
            internal double D2DisplayMax { get; private set; }
            
            internal Enums.VerticalOpeningBeamsEnum VerticalBeamsType { get; set; }

            /// <summary>
            /// Corners projected onto the parent face's axes; Init fills them.
            /// </summary>
            private List<XYZHelper> _points = new List<XYZHelper>();
            private List<EdgePosition> _edges = new List<EdgePosition>();
            /// <summary>
            /// Cache for GetPoints, rebuilt whenever its count differs from the edge count.
            /// </summary>
            private List<System.Windows.Point> _visualPoints = new List<System.Windows.Point>();

            public bool IsModified { get; private set; }

            /// <summary>
            /// In UpdateOpening, D1 moves the upper and lower beams vertically beyond the opening's
            /// corners, and D2 moves the side beams horizontally.
            /// </summary>
            RexValue valueD1 = new RexValue(REX.Common.REXUnits.EnumUnits.Dimensions_Length);
            RexValue valueD2 = new RexValue(REX.Common.REXUnits.EnumUnits.Dimensions_Length);
            /// <summary>
            /// Half of Width. It is reset from Width.Base by the constructor, Clear and
            /// UpdateOpening.
            /// </summary>
            RexValue halfWidth = new RexValue(REX.Common.REXUnits.EnumUnits.Dimensions_Length); 

            /// <summary>
            /// Horizontal and vertical bounds of _points, set by Init.
            /// </summary>
            private double maxHor;
            private double minHor;
            private double maxVert;
            private double minVert;
            private XYZHelper MiddlePoint { get; set; }
            BeamSystemFace _face;
            internal BeamSystemFace ParentFace { get { return _face; } set { _face = value; } }
            internal List<EdgePosition> Edges { get { return _edges; } }
            bool _selectable = true;

            internal bool Selectable {
                get {
                    return _selectable;
                }
                set {
                    _selectable = value;
                }
            }

            /// <summary>
            /// Passes id -1 to the base class, and sets Width to 0.05 and Height to 0.12 only when
            /// the base values are 0.
            /// </summary>
            internal RoofOpening()
                : base(-1) {
                if (Width.Base == 0)
                    Width.Base = 0.05;
                if (Height.Base == 0)
                    Height.Base = 0.12;

                valueD1.Base = DefaultValuesManager.Instance.OpeningTab.D1;
                valueD2.Base = DefaultValuesManager.Instance.OpeningTab.D2;

                halfWidth.Base = Width.Base / 2;

                IsModified = false;
            }

            #region SerializationImplementation
            /// <summary>
            /// ParentFace, the rafters, Selectable, the display maxima and event subscribers are
            /// not written. After deserialization they keep their defaults until Init sets
            /// ParentFace and calls Reftesh.
            /// </summary>
            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
                info.AddValue("Id", Id);
                info.AddValue("WidthBase", Width.Base);
                info.AddValue("HeightBase", Height.Base);
                info.AddValue("_points", _points, _points.GetType());
                info.AddValue("_edges", _edges, _edges.GetType());
                info.AddValue("_visualPoints", _visualPoints, _visualPoints.GetType());
                info.AddValue("UpperVerticalBeam", UpperVerticalBeam);
                info.AddValue("LowerVerticalBeam", LowerVerticalBeam);
                info.AddValue("LeftBeam", LeftBeam);
                info.AddValue("RigthBeam", RigthBeam);
                info.AddValue("halfWidth", halfWidth.Base);
                info.AddValue("maxHor", maxHor);
                info.AddValue("minHor", minHor);
                info.AddValue("maxVert", maxVert);
                info.AddValue("minVert", minVert);
                info.AddValue("HorMax", HorMax);
                info.AddValue("HorMin", HorMin);
                info.AddValue("VertMax", VertMax);
                info.AddValue("VertMin", VertMin);
                info.AddValue("UpperLeft", UpperLeft);
                info.AddValue("LowerRight", LowerRight);
                info.AddValue("valueD1Base", valueD1.Base);
                info.AddValue("valueD2Base", valueD2.Base);
                info.AddValue("VerticalBeamsType", VerticalBeamsType);
                info.AddValue("IsModified", IsModified);
            }
            protected RoofOpening(SerializationInfo info, StreamingContext context)
                : base(-1) {
                // Replaces the -1 id set by the base constructor.
                Id = info.GetInt32("Id");
                
                Width.Base = info.GetDouble("WidthBase");
                Height.Base = info.GetDouble("HeightBase");
                _points = info.GetValue("_points", typeof(List<XYZHelper>)) as List<XYZHelper>;
                _edges = info.GetValue("_edges", typeof(List<EdgePosition>)) as List<EdgePosition>;
                _visualPoints = info.GetValue("_visualPoints", typeof(List<System.Windows.Point>)) as List<System.Windows.Point>;
                UpperVerticalBeam = info.GetValue("UpperVerticalBeam", typeof(WindowFrameBeam)) as WindowFrameBeam;
                LowerVerticalBeam = info.GetValue("LowerVerticalBeam", typeof(WindowFrameBeam)) as WindowFrameBeam;
                LeftBeam = info.GetValue("LeftBeam", typeof(WindowFrameBeam)) as WindowFrameBeam;
                RigthBeam = info.GetValue("RigthBeam", typeof(WindowFrameBeam)) as WindowFrameBeam;
                halfWidth.Base = info.GetDouble("halfWidth");
                maxHor = info.GetDouble("maxHor");
                minHor = info.GetDouble("minHor");
                maxVert = info.GetDouble("maxVert");
                minVert = info.GetDouble("minVert");
                HorMax = info.GetValue("HorMax", typeof(XYZHelper)) as XYZHelper;
                HorMin = info.GetValue("HorMin", typeof(XYZHelper)) as XYZHelper;
                VertMax = info.GetValue("VertMax", typeof(XYZHelper)) as XYZHelper;
                VertMin = info.GetValue("VertMin", typeof(XYZHelper)) as XYZHelper;
                UpperLeft = info.GetValue("UpperLeft", typeof(XYZHelper)) as XYZHelper;
                LowerRight = info.GetValue("LowerRight", typeof(XYZHelper)) as XYZHelper;
                valueD1.Base = info.GetDouble("valueD1Base");
                valueD2.Base = info.GetDouble("valueD2Base");
                VerticalBeamsType = (Enums.VerticalOpeningBeamsEnum)info.GetValue("VerticalBeamsType", typeof(Enums.VerticalOpeningBeamsEnum));
                IsModified = info.GetBoolean("IsModified");
            }
            #endregion

            /// <summary>
            /// Needs both corners. It finds the nearest rafters outside the opening's horizontal
            /// span, computes how large D1 and D2 may be, and registers the opening with every
            /// rafter in between.
            /// </summary>
            internal void Reftesh() {
                Selectable = true;
                if (UpperLeft == null || LowerRight == null) {
                    Selectable = false;
                }
                if (Selectable) {
                    XYZHelper leftStart = null;
                    XYZHelper leftEnd = null;
                    XYZHelper rigthStart = null;
                    XYZHelper rigthEnd = null;

                    LinkedListNode<RafterPosition> tmp;
                    LinkedListNode<RafterPosition> first;
                    LinkedListNode<RafterPosition> last;

                    // Starting at 1 guarantees that the search loop runs at least once.
                    double diff = 1;

                    tmp = ParentFace.Rafters.First;
                    // With rafters at 0, 1, 2, 3 and minHor 1.5, the loop exits with tmp on the
                    // rafter at 3. Two steps back gives the rafter at 1.
                    while (diff > 0) {
                        diff = this.minHor - tmp.Value.Location;
                        tmp = tmp.Next;
                    }
                    if (tmp == null) {
                        Selectable = false;
                        return;
                    }
                    // The last rafter strictly left of minHor.
                    first = tmp.Previous.Previous;
                    LeftRafter = first.Value;

                    diff = 1;
                    tmp = ParentFace.Rafters.Last;

                    // With rafters at 0, 1, 2, 3 and maxHor 2.5, the loop exits with tmp on the
                    // rafter at 1. Two steps forward gives the rafter at 3.
                    while (diff > 0) {
                        diff = tmp.Value.Location - this.maxHor;
                        tmp = tmp.Previous;
                    }
                    if (tmp == null) {
                        Selectable = false;
                        return;
                    }
                    // The first rafter strictly right of maxHor.
                    last = tmp.Next.Next;
                    RightRafter = last.Value;

                    if (RightRafter != null && LeftRafter != null) {

                        rigthEnd = new XYZHelper(RightRafter.Start);
                        // Each rafter endpoint is projected onto the face's beam and girder
                        // directions, so that its Vertical and Horizontal values match those of
                        // the corners.
                        rigthEnd.CastPointOnVector(ParentFace.BeamsDirection, ParentFace.GridersDirection);
                        rigthStart = new XYZHelper(RightRafter.End);
                        rigthStart.CastPointOnVector(ParentFace.BeamsDirection, ParentFace.GridersDirection);
                        leftEnd = new XYZHelper(LeftRafter.Start);
                        leftEnd.CastPointOnVector(ParentFace.BeamsDirection, ParentFace.GridersDirection);
                        leftStart = new XYZHelper(LeftRafter.End);
                        leftStart.CastPointOnVector(ParentFace.BeamsDirection, ParentFace.GridersDirection);

                        // The D1 limit is the smaller of two gaps. One is between the upper corner
                        // and the lower of the two rafter End points; the other is between the
                        // higher of the two Start points and the lower corner.
                        double diffD1 = Math.Min(leftStart.Vertical, rigthStart.Vertical);
                        diffD1 -= (UpperLeft).Vertical; // D1 min
                        double diffD11 = Math.Max(leftEnd.Vertical, rigthEnd.Vertical);
                        diffD11 = (LowerRight).Vertical - diffD11; // D1 max                    
                        // One full beam width is subtracted. For gaps of 1.0 and 0.8 and a half
                        // width of 0.025, the result is 0.75 before conversion to display units.
                        D1DisplayMax = RexValue.ConvertLengthInterfaceToDisplayValue(Math.Min(diffD1, diffD11) - 2 * halfWidth.Interface);

                        // The D2 limit is the smaller horizontal gap from the corners to the
                        // rafters, less three half widths.
                        double diffD2 = UpperLeft.Horizontal - leftStart.Horizontal;
                        double diffD22 = rigthStart.Horizontal - LowerRight.Horizontal;
                        D2DisplayMax = RexValue.ConvertLengthInterfaceToDisplayValue(Math.Min(diffD2, diffD22) - 3 * halfWidth.Interface);
                    } else {
                        Selectable = false;
                    }

                    // Only rafters strictly between the two bounding rafters receive the opening;
                    // last itself is excluded.
                    tmp = first.Next;
                    while (!ReferenceEquals(tmp, last)) {
                        tmp.Value.AddOpening(this);
                        tmp = tmp.Next;
                    }
                }
            }

            /// <summary>
            /// Sets the parent face and finds the corners, then runs Reftesh. For corners with
            /// Horizontal values from 2 to 4 and Vertical values from 1 to 3, the tolerance is
            /// 0.0002, UpperLeft is (2,3) and LowerRight is (4,1).
            /// </summary>
            internal void Init(BeamSystemFace face) {
                ParentFace = face;
                _points = ExtractPointHelpers(_edges, face);

                if (_points.Count > 0) {
                    maxHor = _points.Max(helper => helper.Horizontal);
                    minHor = _points.Min(helper => helper.Horizontal);
                    maxVert = _points.Max(helper => helper.Vertical);
                    minVert = _points.Min(helper => helper.Vertical);
                    // The tolerance scales with the horizontal extent. When that extent is 0, no
                    // point passes, both corners stay null, and Reftesh marks the opening
                    // unselectable.
                    double precision = 0.0001 * (maxHor - minHor);

                    UpperLeft = _points.Find(xyz => Math.Abs(xyz.Horizontal - minHor) < precision && Math.Abs(xyz.Vertical - maxVert) < precision);
                    LowerRight = _points.Find(xyz => Math.Abs(xyz.Horizontal - maxHor) < precision && Math.Abs(xyz.Vertical - minVert) < precision);
                }
                Reftesh();
            }

            #region Acsessors
            /// <summary>
            /// Vertical position of the upper frame: the upper corner plus D1 plus half the width
            /// scaled by the cosine of the face slope.
            /// </summary>
            internal double VerticalUpperBound {
                get {
                    return UpperLeft.Vertical + valueD1.Interface + Math.Cos(ParentFace.SlopeAngel.Interface) * halfWidth.Interface; 
                }
            }
            /// <summary>
            /// Mirror of VerticalUpperBound below the lower corner.
            /// </summary>
            internal double VerticalLowerBound {
                get {
                    return LowerRight.Vertical - valueD1.Interface - Math.Cos(ParentFace.SlopeAngel.Interface) * halfWidth.Interface;    
                }
            }

            internal double HalfWidth {
                get {
                    return halfWidth.Interface;
                }
            }
            internal double VisualD1 {
                get {
                    return valueD1.Display;
                }
                set {
                    valueD1.Display = value;
                }
            }
            internal double VisualD2 {
                get {
                    return valueD2.Display;
                }
                set {
                    valueD2.Display = value;
                }
            }
            #endregion

            /// <summary>
            /// The beam objects stay in place and are handed to Clear. LeftRafter and RightRafter
            /// become null, so UpdateOpening does nothing until they are assigned again.
            /// </summary>
            internal void Clear() {
                halfWidth.Base = Width.Base / 2;
                IsModified = false;
                LeftRafter = null;
                RightRafter = null;
                ExtensionMethods.Clear(RigthBeam);
                ExtensionMethods.Clear(LeftBeam);
                ExtensionMethods.Clear(UpperVerticalBeam);
                ExtensionMethods.Clear(LowerVerticalBeam);
            }

            /// <summary>
            /// True when any edge of this opening duplicates an edge of mel's outer loop.
            /// </summary>
            internal bool ContainCommonEdge(MainEdgeLoop mel) {
                foreach (EdgePosition pos in _edges) {
                    if (mel.FindSimilar(pos))
                        return true;
                }
                return false;
            }
            
            /// <summary>
            /// The upper and lower beams take half the width of the bounding rafters as their end
            /// offsets, so both rafters must be set when those beams exist. This method always
            /// returns -1.
            /// </summary>
            internal int Create(Extension ext, Autodesk.Revit.ApplicationServices.Application app) {
                if (UpperVerticalBeam != null) {
                    UpperVerticalBeam.Slope = ParentFace.SlopeAngel.Interface;
                    UpperVerticalBeam.StartOffset = LeftRafter.Width.Interface / 2;
                    UpperVerticalBeam.EndOffset = RightRafter.Width.Interface / 2;
                    UpperVerticalBeam.Create(ext, app);
                }
                if (LowerVerticalBeam != null) {
                    LowerVerticalBeam.Slope = ParentFace.SlopeAngel.Interface;
                    LowerVerticalBeam.StartOffset = LeftRafter.Width.Interface / 2;
                    LowerVerticalBeam.EndOffset = RightRafter.Width.Interface / 2;
                    LowerVerticalBeam.Create(ext, app);
                }

                // The left beam is skipped for Rigth and the right beam for Left; None builds
                // neither.
                if (VerticalBeamsType != Enums.VerticalOpeningBeamsEnum.None) {
                    if (VerticalBeamsType != Enums.VerticalOpeningBeamsEnum.Rigth && this.LeftBeam != null) {
                        LeftBeam.StartOffset = this.HalfWidth;
                        LeftBeam.EndOffset = this.HalfWidth;
                        LeftBeam.Create(ext, app);
                    }
                    if (VerticalBeamsType != Enums.VerticalOpeningBeamsEnum.Left && this.RigthBeam != null) {
                        RigthBeam.StartOffset = this.HalfWidth;
                        RigthBeam.EndOffset = this.HalfWidth;
                        RigthBeam.Create(ext, app);
                    }
                }
                return -1;
            }
            /// <summary>
            /// Passes the beams in the order left, right, upper, lower.
            /// </summary>
            internal void AddFramesListId(List<int> listId) {
                ExtensionMethods.InsertId(LeftBeam, listId);
                ExtensionMethods.InsertId(RigthBeam, listId);
                ExtensionMethods.InsertId(UpperVerticalBeam, listId);
                ExtensionMethods.InsertId(LowerVerticalBeam, listId);
            }

            /// <summary>
            /// The ref parameter lets a newly created beam be stored in the caller's field. Each
            /// call copies the opening's current Width and Height onto the beam.
            /// </summary>
            void SetFrameBeam(ref WindowFrameBeam beam, XYZ start, XYZ end) {
                if(beam == null)
                    beam = new WindowFrameBeam(start, end);
                else
                    beam.Move(start, end);
                beam.Width.Base = Width.Base;
                beam.Height.Base = Height.Base;
            }
            internal void UpdateOpening() {
                halfWidth.Base = Width.Base / 2;
                if (LeftRafter != null && RightRafter != null) {
                    //Update hole id rafters lists
                    LinkedListNode<RafterPosition> first = ParentFace.Rafters.Find(LeftRafter);
                    LinkedListNode<RafterPosition> last = ParentFace.Rafters.Find(RightRafter);

                    if (first != null && last != null) {
                        LinkedListNode<RafterPosition> tmp = first.Next;
                        while (!object.ReferenceEquals(last, tmp)) {
                            // When the static RoofGeometry exists, each rafter that the opening
                            // crosses has InsertId called with its DeletedElements.
                            if(BeamSystemFace.RoofGeometry != null) tmp.Value.InsertId(BeamSystemFace.RoofGeometry.DeletedElements); 
                            tmp.Value.AddOpening(this);
                            tmp = tmp.Next;
                        }
                    }
                    #region building elements
                    XYZ start;
                    XYZ end;

                    // The upper beam runs from rafter to rafter at UpperLeft.Vertical plus D1,
                    // offset by +HalfWidth. The lower beam uses LowerRight.Vertical minus D1 and
                    // -HalfWidth.
                    start = ParentFace.GetOpeningFramePoint(LeftRafter, UpperLeft.Vertical + valueD1.Interface, HalfWidth);
                    end = ParentFace.GetOpeningFramePoint(RightRafter, UpperLeft.Vertical + valueD1.Interface, HalfWidth);

                    SetFrameBeam(ref this.UpperVerticalBeam, start, end);

                    start = ParentFace.GetOpeningFramePoint(LeftRafter, LowerRight.Vertical - valueD1.Interface, -HalfWidth);
                    end = ParentFace.GetOpeningFramePoint(RightRafter, LowerRight.Vertical - valueD1.Interface, -HalfWidth);

                    SetFrameBeam(ref this.LowerVerticalBeam, start, end);
                    
                    // The side beams must be placed after the upper and lower beams, because their
                    // endpoints are taken on those two beams.
                    if (VerticalBeamsType != Enums.VerticalOpeningBeamsEnum.None) {

                        if (VerticalBeamsType != Enums.VerticalOpeningBeamsEnum.Left) {
                            // RigthBeam sits at UpperLeft.Horizontal minus D2 minus HalfWidth, and
                            // LeftBeam at LowerRight.Horizontal plus D2 plus HalfWidth.
                            SetFrameBeam(ref this.RigthBeam, ParentFace.GetOpeningFramePoint(UpperVerticalBeam, UpperLeft.Horizontal - valueD2.Interface - HalfWidth, false), ParentFace.GetOpeningFramePoint(LowerVerticalBeam, UpperLeft.Horizontal - valueD2.Interface - HalfWidth, false));
                            if (VerticalBeamsType == Enums.VerticalOpeningBeamsEnum.Rigth)
                                ExtensionMethods.Clear(LeftBeam);
                        }
                        if (VerticalBeamsType != Enums.VerticalOpeningBeamsEnum.Rigth) {
                            SetFrameBeam(ref this.LeftBeam, ParentFace.GetOpeningFramePoint(UpperVerticalBeam, LowerRight.Horizontal + valueD2.Interface + HalfWidth, false), ParentFace.GetOpeningFramePoint(LowerVerticalBeam, LowerRight.Horizontal + valueD2.Interface + HalfWidth, false));
                            if (VerticalBeamsType == Enums.VerticalOpeningBeamsEnum.Left)
                                ExtensionMethods.Clear(RigthBeam);
                        }
                    } else {
                        ExtensionMethods.Clear(LeftBeam);
                        ExtensionMethods.Clear(RigthBeam);
                    }
                    #endregion
                    // This is reached only when both rafters are set, so IsModified stays
                    // unchanged otherwise.
                    IsModified = true;
                    if (OnVerticalSizeChange != null) 
                        OnVerticalSizeChange(this, new EventArgs());
                }
            }

            List<System.Windows.Point> IExtractable.GetPoints() {

                // When some edge pairs have no common visual point, the counts never match, and
                // the list is rebuilt on every call.
                if (_visualPoints.Count != _edges.Count) {
                    _visualPoints = ExtractPoints(_edges);
                }

                return _visualPoints;
            }
        }
        /// <summary>
        /// Pairs edge i with edge i+1, and the last edge with the first, projecting each common
        /// point onto the face axes. A single edge is paired with itself, and an empty list gives
        /// an empty result.
        /// </summary>
        static List<XYZHelper> ExtractPointHelpers(List<EdgePosition> edges, BeamSystemFace face) {
            List<XYZHelper> pointList = new List<XYZHelper>();

            int length = edges.Count;
            int j = 1;
            XYZ tmp = null;
            XYZHelper localPoint;
            for (int i = 0; i < length; i++) {
                if (j >= length)
                    j = 0;
                tmp = edges[i].GetCommonPoint(edges[j]);
                if (tmp != null) {
                    localPoint = new XYZHelper(tmp);
                    localPoint.CastPointOnVector(face.BeamsDirection, face.GridersDirection);
                    pointList.Add(localPoint);
                }
                j++;
            }
            return pointList;
        }

        /// <summary>
        /// Same pairing as ExtractPointHelpers, but it uses GetCommonVisualPoint and keeps only X
        /// and Y.
        /// </summary>
        static List<System.Windows.Point> ExtractPoints(List<EdgePosition> edges) {
            List<System.Windows.Point> pointList = new List<System.Windows.Point>();

            int length = edges.Count;
            int j = 1;
            XYZ tmp = null;
            for (int i = 0; i < length; i++) {
                if (j >= length)
                    j = 0;
                tmp = edges[i].GetCommonVisualPoint(edges[j]);
                if (tmp != null) {
                    pointList.Add(new System.Windows.Point(tmp.X, tmp.Y));
                }
                j++;
            }
            return pointList;
        }

        /// <summary>
        /// Copy of the list items used only while serializing or deserializing; null at other
        /// times.
        /// </summary>
        List<EdgePosition> tmpThis;
    }
}
