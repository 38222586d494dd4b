/*
 * Models one roof edge between two beam-system faces as a linear element. It keeps the edge's
 * start, end and full-length direction vector, decides which face lies on its left and right,
 * classifies the edge as ridge, hip or valley, and derives slopes and plan angles from the faces.
 * Geometry queries interpolate points along the edge by plan position or elevation, test endpoint
 * matches, and measure plan angles and distances for the rafter and girder layout. Create places
 * or reuses a Revit beam instance, and SetParameters copies the stored values into its family
 * parameters. Serialization saves face ids instead of faces, so SetFaceAfterDeserialization must
 * run once the face list exists.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using REX.WoodenConstruction.Enums;
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ExtensionImplementation;
using REX.WoodenConstruction.Main.ExtensionImplementation.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using SerializableXYZ = REX.WoodenConstruction.Serialization.XYZ;

namespace REX.WoodenConstruction.Main.ConcreteElements
{
    [Serializable]
    public class EdgePosition : LinearElement, ISerializable, IExtractable
    {
        /// <summary>
        /// Tolerance for IsOnEdge: a point counts as on the edge when its distances to both ends
        /// add up to no more than the edge length plus this amount.
        /// </summary>
        private static readonly double precision = 0.0001;
        /// <summary>
        /// Face ids read during deserialization; they only become face references once
        /// SetFaceAfterDeserialization runs.
        /// </summary>
        private int leftFaceId;
        private int rightFaceId;
        /// <summary>
        /// Faces on either side of the edge. SetFaces assigns them according to which face contains
        /// a point just left of the edge's midpoint in plan.
        /// </summary>
        protected BeamSystemFace leftFace;
        protected BeamSystemFace rightFace;

        /// <summary>
        /// Angles written unchanged to the family parameters A1 to A4. For hips and valleys,
        /// SetFaces sets _A4 from the left face and _A3 from the right face.
        /// </summary>
        protected internal double _A1;
        protected internal double _A2;
        protected internal double _A3;
        protected internal double _A4;

        public double RightSlope { get; protected set; }

        public double LeftSlope { get; protected set; }

        #region SerializationInfo

        /// <summary>
        /// Restores the values written by GetObjectData under the same keys. Points come back
        /// through the serializable XYZ wrapper and an explicit conversion. Faces stay null here
        /// because only their ids are stored.
        /// </summary>
        protected EdgePosition(SerializationInfo info, StreamingContext context)
            : base(-1)
        {
            Id = info.GetInt32("Id");
            Width.Base = info.GetDouble("WidthBase");
            Height.Base = info.GetDouble("HeightBase");
            ElementNumber = info.GetUInt32("ElementNumber");

            _A1 = info.GetDouble("_A1");
            _A2 = info.GetDouble("_A2");
            _A3 = info.GetDouble("_A3");
            _A4 = info.GetDouble("_A4");
            RightSlope = info.GetDouble("RightSlope");
            LeftSlope = info.GetDouble("LeftSlope");

            Type xyzType = typeof(SerializableXYZ);
            Start = (XYZ)(info.GetValue("Start", xyzType) as SerializableXYZ);
            End = (XYZ)(info.GetValue("End", xyzType) as SerializableXYZ);
            Direction = (XYZ)(info.GetValue("Direction", xyzType) as SerializableXYZ);
            leftFaceId = info.GetInt32("LeftFaceId");
            rightFaceId = info.GetInt32("RightFaceId");
            IsInternal = info.GetBoolean("IsInternal");

        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // When a Revit instance is attached, its element id replaces the stored Id before
            // saving.
            if (instance != null)
                Id = instance.Id.IntegerValue;

            info.AddValue("Id", Id);
            info.AddValue("WidthBase", Width.Base);
            info.AddValue("HeightBase", Height.Base);
            info.AddValue("ElementNumber", ElementNumber);

            info.AddValue("_A1", _A1);
            info.AddValue("_A2", _A2);
            info.AddValue("_A3", _A3);
            info.AddValue("_A4", _A4);
            info.AddValue("RightSlope", RightSlope);
            info.AddValue("LeftSlope", LeftSlope);

            info.AddValue("Start", new SerializableXYZ(Start));
            info.AddValue("End", new SerializableXYZ(End));
            info.AddValue("Direction", new SerializableXYZ(Direction));
            // A missing face is stored as -1, which GetFaceByIndex maps back to null.
            info.AddValue("LeftFaceId", leftFace != null ? leftFace.Id : -1);
            info.AddValue("RightFaceId", rightFace != null ? rightFace.Id : -1);
            info.AddValue("IsInternal", IsInternal);
        }

        /// <summary>
        /// Must run after the face list is rebuilt. Until then leftFace and rightFace stay null, so
        /// SetSlopes does nothing and IsOnLeft returns false.
        /// </summary>
        internal void SetFaceAfterDeserialization(List<BeamSystemFace> faces)
        {
            leftFace = GetFaceByIndex(leftFaceId, faces);
            rightFace = GetFaceByIndex(rightFaceId, faces);
        }

        /// <summary>
        /// Treats the stored id as a one-based position in the list. Id 3 returns faces[2], while
        /// 0, a negative id, or one above Count returns null.
        /// </summary>
        private BeamSystemFace GetFaceByIndex(int idx, List<BeamSystemFace> faces)
        {
            if (idx > 0 && idx <= faces.Count)
                return faces[idx - 1];

            return null;
        }
        #endregion
        protected EdgePosition() : base(-1) { }

        /// <summary>
        /// Builds a copy that shares the source's face objects and point references and takes over
        /// its sizes, slopes and the _A3 and _A4 angles.
        /// </summary>
        protected EdgePosition(EdgePosition position) : base(position.Id)
        {
            Start = position.Start;
            End = position.End;
            Direction = position.Direction;
            leftFace = position.leftFace;
            rightFace = position.rightFace;
            Width.Base = position.Width.Base;
            Height.Base = position.Height.Base;
            LeftSlope = position.LeftSlope;
            RightSlope = position.RightSlope;
            _A3 = position._A3;
            _A4 = position._A4;
        }

        /// <summary>
        /// Evaluate(0) and Evaluate(1) give the edge's two ends. Direction is kept as the
        /// unnormalized End minus Start, which IsOnEdge and GetGrigerPoinFromElevetion rely on for
        /// the full length.
        /// </summary>
        public EdgePosition(Edge edg) : base(-1)
        {
            Start = edg.Evaluate(0);
            End = edg.Evaluate(1);
            Direction = End - Start;
        }

        /// <summary>
        /// Picks the face on the other side from baseFace and returns an empty list when baseFace
        /// is neither face. Both ends are projected onto that face's beam and girder axes and
        /// ordered by the horizontal coordinate. Each of its rafters whose CoreLocation lies inside
        /// that range, ends included, contributes the rafter end lying on this edge (End if
        /// IsOnEdge accepts it, otherwise Start), paired with the base face's girder direction.
        /// </summary>
        internal List<Point3> GetCharactereristicPointsFromOpositiveFace(BeamSystemFace baseFace)
        {
            XYZHelper localstart = new XYZHelper(Start);
            XYZHelper localEnd = new XYZHelper(End);

            XYZHelper startHor;
            XYZHelper endHor;

            List<Point3> results = new List<Point3>();

            BeamSystemFace face = null;
            if (baseFace == leftFace)
            {
                face = rightFace;
            }

            if (baseFace == rightFace)
            {
                face = leftFace;
            }

            if (face != null)
            {
                localstart.CastPointOnVector(face.BeamsDirection, face.GridersDirection);
                localEnd.CastPointOnVector(face.BeamsDirection, face.GridersDirection);
                if (localstart.Horizontal < localEnd.Horizontal)
                {
                    startHor = localstart;
                    endHor = localEnd;
                }
                else
                {
                    endHor = localstart;
                    startHor = localEnd;
                }

                foreach (var rafter in face.Rafters)
                {
                    if (startHor.Horizontal <= rafter.CoreLocation && endHor.Horizontal >= rafter.CoreLocation)
                    {
                        Point3 local = new Point3((IsOnEdge(rafter.End) ? rafter.End : rafter.Start), baseFace.GridersDirection);
                        results.Add(local);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Returns the point on the edge at a given horizontal coordinate, with both ends projected
        /// onto the given axes and ordered so the smaller horizontal comes first. For example, ends
        /// at horizontal 2 and 6 with a request for 3 give ratio 0.25, a quarter of the way from
        /// the lower end. A request within 1e-8 of an end returns that end, and anything outside
        /// the range returns null.
        /// </summary>
        internal XYZ GetRafterPoint(double horizontal, XYZ verticalDirection, XYZ horizontalDirection)
        {
            XYZHelper localstart = new XYZHelper(Start);
            XYZHelper localEnd = new XYZHelper(End);

            localstart.CastPointOnVector(verticalDirection, horizontalDirection);
            localEnd.CastPointOnVector(verticalDirection, horizontalDirection);

            double epsilon = 1e-8;
            XYZHelper startHor;
            XYZHelper endHor;
            if (localstart.Horizontal < localEnd.Horizontal)
            {
                startHor = localstart;
                endHor = localEnd;
            }
            else
            {
                endHor = localstart;
                startHor = localEnd;
            }

            // The strict comparisons leave exact endpoint hits to the epsilon checks below. They
            // also avoid dividing by zero when both ends share one horizontal value.
            if (startHor.Horizontal < horizontal && endHor.Horizontal > horizontal)
            {
                double ratio = (horizontal - startHor.Horizontal) / (endHor.Horizontal - startHor.Horizontal);
                return startHor.Point + (endHor.Point - startHor.Point).Multiply(ratio);

            }
            if (Math.Abs(startHor.Horizontal - horizontal) < epsilon)
                return startHor.Point;

            if (Math.Abs(horizontal - endHor.Horizontal) < epsilon)
                return endHor.Point;

            return null;

        }

        internal XYZ GetRafterPoint(XYZHelper point, XYZ verticalDirection, XYZ horizontalDirection)
        {
            return GetRafterPoint(point.Horizontal, verticalDirection, horizontalDirection);
        }

        /// <summary>
        /// Interpolates along the edge by height, walking from the lower end. With Start.Z 0, End.Z
        /// 4 and elevation 1, the ratio is 0.25 and the result lies a quarter of the way along
        /// Direction. Elevations at or beyond either end return null, as does every elevation on a
        /// level edge.
        /// </summary>
        internal XYZ GetGrigerPoinFromElevetion(double elevation)
        {
            double startElev, endElev;
            XYZ localStart, localDirection;
            if (Start.Z < End.Z)
            {
                startElev = Start.Z;
                endElev = End.Z;

                localStart = Start;
                localDirection = Direction;
            }
            else
            {
                endElev = Start.Z;
                startElev = End.Z;

                localStart = End;
                // Direction points from Start to End, so it has to be reversed when walking from
                // End towards Start.
                localDirection = -Direction;
            }

            if (startElev < elevation && elevation < endElev)
            {
                double ratio = (elevation - startElev) / (endElev - startElev);
                return localStart + localDirection.Multiply(ratio);
            }

            return null;
        }

        internal XYZ Normal { get; set; }

        internal XYZ Direction { get; set; }

        public EdgeType Type { get; set; }

        [DefaultValue(false)]
        internal bool IsInternal { get; set; }

        /// <summary>
        /// By the triangle inequality the two distances sum to at least the edge length, and reach
        /// it only for points on the segment. The difference therefore measures closeness to the
        /// segment within precision.
        /// </summary>
        internal bool IsOnEdge(XYZ point)
        {
            double localStart = DistanceBetween(Start, point);
            double localEnd = DistanceBetween(End, point);

            return (localStart + localEnd - Direction.GetLength()) < precision;

        }

        /// <summary>
        /// Returns End only when the given point is almost equal to Start; any other point, even
        /// one far from both ends, yields Start.
        /// </summary>
        internal XYZ GetNextEnd(XYZ end)
        {
            if (!end.IsAlmostEqualTo(Start))
                return Start;
            else
                return End;
        }

        internal static double DistanceBetween(XYZ pointA, XYZ pointB)
        {
            return Math.Sqrt((pointA.X - pointB.X) * (pointA.X - pointB.X) + (pointA.Y - pointB.Y) * (pointA.Y - pointB.Y) + (pointA.Z - pointB.Z) * (pointA.Z - pointB.Z));
        }


        /// <summary>
        /// Angle between the given direction and the edge's plan projection, unsigned as AngleTo
        /// returns it.
        /// </summary>
        internal double CalculateAngel(XYZ lineDirection)
        {

            XYZ localDirection = End - Start;
            localDirection = localDirection.SetZ(0);

            return lineDirection.AngleTo(localDirection);
        }

        /// <summary>
        /// Both overloads treat the edges as equal when their ends match in either orientation.
        /// This one uses the given tolerance, the other uses the default of IsSimilar.
        /// </summary>
        internal bool IsDuplicated(EdgePosition edge, double prec)
        {
            return (End.IsSimilar(edge.Start, prec) && Start.IsSimilar(edge.End, prec) || End.IsSimilar(edge.End, prec) && Start.IsSimilar(edge.Start, prec));
        }

        internal bool IsDuplicated(EdgePosition edge)
        {
            return (End.IsSimilar(edge.Start) && Start.IsSimilar(edge.End)) || (End.IsSimilar(edge.End) && Start.IsSimilar(edge.Start));
        }

        /// <summary>
        /// Same test in plan only, so edges stacked at different heights count as duplicates.
        /// </summary>
        internal bool IsDuplicatedXY(EdgePosition edge)
        {

            return (End.IsSimilarXY(edge.Start) && Start.IsSimilarXY(edge.End)) || (End.IsSimilarXY(edge.End) && Start.IsSimilarXY(edge.Start));
        }

        /// <summary>
        /// Tests whether the given edge continues from this edge's End. If it touches with its End
        /// instead, the given edge is reversed in place so its Start now meets this End.
        /// </summary>
        internal bool IsNext(EdgePosition edge)
        {
            bool result = End.IsSimilar(edge.Start);
            if (!result)
            {
                result = End.IsSimilar(edge.End);
                if (result)
                    edge.Swap();
            }

            return result;

        }

        /// <summary>
        /// Perpendicular plan distance from the point to the infinite line through Start along
        /// Direction. For Start (0,0), Direction (1,0) and point (3,2), the constant term is 0 and
        /// the result is |0·3 − 1·2| = 2.
        /// </summary>
        internal double PointDistance(XYZ point)
        {
            XYZ localDirection = Direction.SetZ(0).Normalize();
            double localValue = localDirection.X * Start.Y - localDirection.Y * Start.X;

            return Math.Abs(localDirection.Y * point.X - localDirection.X * point.Y + localValue);
        }

        /// <summary>
        /// True only when the left face exists and its list holds this very rafter.
        /// </summary>
        internal bool IsOnLeft(RafterPosition rafter)
        {
            return leftFace != null && leftFace.Rafters.Contains(rafter);
        }

        /// <summary>
        /// The Z of the plan cross product is positive when Start lies counterclockwise from the
        /// beam line as seen from the point. Beam line (1,0), point at the origin and Start at
        /// (0,1) give 1, so the result is true.
        /// </summary>
        internal bool IsStartOnLeft(XYZ beamline, XYZ point)
        {
            XYZ XYbeamLineComponent = new XYZ(beamline.X, beamline.Y, 0);
            XYZ pointToStart = Start - point;
            pointToStart = pointToStart.SetZ(0);

            XYZ cross = XYbeamLineComponent.CrossProduct(pointToStart);

            return cross.Z > 0;
        }

        /// <summary>
        /// Checks that the insert point lies farther from the chosen end than half the beam width
        /// divided by the cosine of the angle. Width 0.2 needs more than 0.1 at angle 0, and more
        /// than 0.2 at 60 degrees.
        /// </summary>
        internal bool BoundOnLine(XYZ insertPoint, double beamWidth, double ang, bool fromStart)
        {
            XYZ localPoint = fromStart ? Start : End;
            return DistanceBetween(insertPoint, localPoint) > beamWidth / (2 * Math.Cos(ang));
        }

        /// <summary>
        /// Crossing Direction with its horizontal left perpendicular gives a vector square to the
        /// edge in its vertical plane; a level edge (1,0,0) yields (0,0,1). Each slope is that
        /// vector's angle to a face normal.
        /// </summary>
        protected virtual void SetSlopes()
        {
            if (leftFace != null && rightFace != null)
            {
                XYZ beamLine = Direction.CrossProduct(new XYZ(-Direction.Y, Direction.X, 0));
                LeftSlope = beamLine.AngleTo(leftFace.Normal);
                RightSlope = beamLine.AngleTo(rightFace.Normal);
            }
        }

        /// <summary>
        /// Hooks that SetFaces runs around the left and right face assignment, before slopes and
        /// type are worked out.
        /// </summary>
        protected virtual void BeforeSetFaces() { }

        protected virtual void AfterSetFaces() { }

        /// <summary>
        /// The probe point is the midpoint moved left in plan by a tenth of Direction's plan
        /// length, because the perpendicular is not normalized. Direction (10,0,z) moves it by
        /// (0,1,0).
        /// </summary>
        private bool IsFaceOnLeft(BeamSystemFace face)
        {
            XYZ point1 = (Start + End) / 2;
            XYZ localVectorLeft = new XYZ(-Direction.Y, Direction.X, 0).Multiply(0.1);

            return face.EdgeLoop.IsInsidePolygon(point1 + localVectorLeft);
        }

        /// <summary>
        /// The order of steps matters. The edge is first turned to run upward so left and right
        /// have a fixed meaning, then the faces are assigned, and only then are slopes, type and
        /// plan angles computed from those faces.
        /// </summary>
        internal void SetFaces(BeamSystemFace bsfA, BeamSystemFace bsfB)
        {
            if (Direction.Z < 0)
                Swap();

            BeforeSetFaces();

            if (IsFaceOnLeft(bsfA))
            {
                leftFace = bsfA;
                rightFace = bsfB;
            }
            else
            {
                leftFace = bsfB;
                rightFace = bsfA;
            }

            AfterSetFaces();

            SetSlopes();

            // Opposite beam directions in plan make a ridge. Otherwise the side on which the left
            // face's beam direction lies, relative to the edge, decides hip or valley.
            double ang = leftFace.BeamsDirectionCast.AngleTo(rightFace.BeamsDirectionCast);
            if (Math.Abs(ang - Math.PI) < 0.001 || Math.Abs(ang - Math.PI * 2) < 0.001)
                Type = EdgeType.Ridge;
            else
            {
                Type = IsHip() ? EdgeType.Hip : EdgeType.Valley;
            }

            if (Type == EdgeType.Hip || Type == EdgeType.Valley)
            {
                double locAngle;
                // For hips and valleys, each plan angle is measured against the edge of that
                // face's loop found from this edge's start. An edge (0,0)-(1,0) meeting
                // (0,0)-(0,1) gives pi/2, so the stored angle is 0. If no such edge is found, the
                // previous value stays.
                EdgePosition localEdge = leftFace.EdgeLoop.GetEdgeFromStart(this);
                if (localEdge != null)
                {
                    locAngle = CalculateAngle(localEdge);
                    _A4 = Math.PI / 2 - locAngle;
                }

                localEdge = rightFace.EdgeLoop.GetEdgeFromStart(this);
                if (localEdge != null)
                {
                    locAngle = CalculateAngle(localEdge);
                    _A3 = Math.PI / 2 - locAngle;
                }
            };

        }

        private bool IsHip()
        {
            XYZ dir = Direction.SetZ(0);
            XYZ leftBeamsDirection = leftFace.BeamsDirectionCast;
            XYZ cross = dir.CrossProduct(leftBeamsDirection);

            return cross.Z > 0;
        }

        /// <summary>
        /// Finds the endpoint this edge shares with the other, flattens all points to Z 0, and
        /// returns the angle at that vertex between the two far ends. Edges without a shared
        /// endpoint cause an ArgumentException.
        /// </summary>
        internal double CalculateAngle(EdgePosition edge)
        {
            XYZ vertex;
            XYZ pointOne;
            XYZ pointTwo;

            if (edge.Start.IsSimilar(Start))
            {
                vertex = edge.Start.SetZ(0);
                pointOne = edge.End.SetZ(0);
                pointTwo = End.SetZ(0);
            }
            else
            if (edge.Start.IsSimilar(End))
            {
                vertex = edge.Start.SetZ(0);
                pointOne = Start.SetZ(0);
                pointTwo = edge.End.SetZ(0);
            }
            else
            if (edge.End.IsSimilar(Start))
            {
                vertex = edge.End.SetZ(0);
                pointOne = End.SetZ(0);
                pointTwo = edge.Start.SetZ(0);
            }
            else
            if (edge.End.IsSimilar(End))
            {
                vertex = edge.End.SetZ(0);
                pointOne = Start.SetZ(0);
                pointTwo = edge.Start.SetZ(0);
            }
            else
            {
                throw new ArgumentException();
            }

            var vectorOne = pointTwo - vertex;
            var vextorTwo = pointOne - vertex;

            return vectorOne.AngleTo(vextorTwo);
        }

        /// <summary>
        /// Clones the ends while exchanging them and recomputes Direction so it again runs from
        /// Start to End.
        /// </summary>
        internal void Swap()
        {
            XYZ tmp = Start;
            Start = End.Clone();
            End = tmp.Clone();
            Direction = End - Start;
        }

        /// <summary>
        /// Orders edges by their Type; a null other is placed after this one.
        /// </summary>
        public int CompareTo(EdgePosition other)
        {
            return other == null ? -1 : Type.CompareTo(other.Type);
        }

        /// <summary>
        /// Reuses the instance found by SetFamilyInstance. When there is none, it creates a
        /// structural beam from the hip-valley symbol on the first level, along a line from the
        /// lower end to the higher one, and hosts it. Parameters are written in both cases, and the
        /// returned CreationState is new and unchanged here.
        /// </summary>
        internal CreationState Create(Extension ext, Autodesk.Revit.ApplicationServices.Application app)
        {
            CreationState state = new CreationState();

            Document doc = new UIApplication(app).ActiveUIDocument.Document;

            SetFamilyInstance(doc);

            if (instance == null)
            {
                Line locLine = End.Z < Start.Z ? app.Create.NewLine(End, Start, true) : app.Create.NewLine(Start, End, true);

                instance = doc.Create.NewFamilyInstance(locLine, ext.Data.HipValleySymbol, ext.Data.Levels[0], StructuralType.Beam);
                ext.SetHost(instance);
            }

            SetParameters(ext, instance);

            return state;

        }

        /// <summary>
        /// Alfa and Beta receive the edge's pitch and its negative; Direction (3,0,4) has
        /// projection (3,0,0), giving about 0.927 rad. Each value is written only when the family
        /// defines that parameter, and each face slope only when that face is set.
        /// </summary>
        internal virtual void SetParameters(Extension ext, Autodesk.Revit.DB.Element element)
        {
            XYZ direction = Direction;
            XYZ projection = Direction.SetZ(0);

            double angle = projection.AngleTo(direction);

            Parameter locParameter = element.get_Parameter("Alfa");
            if (locParameter != null)
                locParameter.Set(angle);

            locParameter = element.get_Parameter("Beta");
            if (locParameter != null)
                locParameter.Set(-angle);

            locParameter = element.get_Parameter("b");
            if (locParameter != null)
                locParameter.Set(Width.Interface);

            locParameter = element.get_Parameter("h");
            if (locParameter != null)
                locParameter.Set(Height.Interface);

            locParameter = element.get_Parameter("A1");
            if (locParameter != null)
                locParameter.Set(_A1);

            locParameter = element.get_Parameter("A2");
            if (locParameter != null)
                locParameter.Set(_A2);

            locParameter = element.get_Parameter("A3");
            if (locParameter != null)
                locParameter.Set(_A3);

            locParameter = element.get_Parameter("A4");
            if (locParameter != null)
                locParameter.Set(_A4);

            locParameter = element.get_Parameter("Ei1");
            if (locParameter != null && rightFace != null)
                locParameter.Set(RightSlope);

            locParameter = element.get_Parameter("Ei2");
            if (locParameter != null && leftFace != null)
                locParameter.Set(LeftSlope);

            // A built-in parameter addressed by its numeric id is reset to 0 when it is present
            // and writable.
            locParameter = element.get_Parameter((BuiltInParameter)(-1001574));
            if (locParameter != null && !locParameter.IsReadOnly)
                locParameter.Set(0);
        }

        /// <summary>
        /// Double dispatch, so the visitor runs its overload for this class.
        /// </summary>
        internal override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        internal bool IsMyEndPoint(XYZ point)
        {
            return Start.IsSimilar(point) || End.IsSimilar(point);
        }

        /// <summary>
        /// Keeps the Start-to-End order, unlike Create, which orients the line upward.
        /// </summary>
        internal Line ToLine(Autodesk.Revit.ApplicationServices.Application app)
        {
            return app.Create.NewLine(Start, End, true);
        }

        /// <summary>
        /// Returns this edge's endpoint that matches either end of the other edge within 0.001,
        /// testing Start first, or null when they share none.
        /// </summary>
        internal XYZ GetCommonPoint(EdgePosition edge)
        {
            double delta = 0.001;
            if (Start.IsSimilar(edge.Start, delta) || Start.IsSimilar(edge.End, delta))
                return Start;
            if (End.IsSimilar(edge.Start, delta) || End.IsSimilar(edge.End, delta))
                return End;

            return null;
        }

        /// <summary>
        /// Same test as GetCommonPoint, applied to the visual ends.
        /// </summary>
        internal XYZ GetCommonVisualPoint(EdgePosition edge)
        {
            double delta = 0.001;
            if (VisualStart.IsSimilar(edge.VisualStart, delta) || VisualStart.IsSimilar(edge.VisualEnd, delta))
                return VisualStart;
            if (VisualEnd.IsSimilar(edge.VisualStart, delta) || VisualEnd.IsSimilar(edge.VisualEnd, delta))
                return VisualEnd;

            return null;
        }

        /// <summary>
        /// Plan projection of the two ends for extraction, with Z dropped.
        /// </summary>
        List<System.Windows.Point> IExtractable.GetPoints()
        {
            return new List<System.Windows.Point>
            {
                new System.Windows.Point(Start.X, Start.Y),
                new System.Windows.Point(End.X, End.Y)
            };
        }
    }
}
