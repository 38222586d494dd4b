/*
 * Pairs up planar faces that have nearly the same area and the same lower-left extent, and keeps
 * the higher face of each pair. Each face is wrapped once on construction. The wrapper records the
 * corner points of the face's longest edge loop as coordinate sums and X/Y minima. The wrappers
 * are then sorted. Extract consumes that sorted list through FindSimilar, so it yields results
 * only once per collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace REX.WoodenConstruction
{
    public class FaceCollection
    {
        /// <summary>
        /// Caches per-face values computed once in the constructor: the X, Y and Z sums over the
        /// corner points of the longest loop, and the smallest X and Y among those points.
        /// </summary>
        internal class PlanarFaceWrapper
        {
            private double xCoordinateSum;
            private double yCoordinateSum;
            private double zCoordinateSum;

            internal PlanarFace Face
            {
                get;
                set;
            }

            internal double XCoordinateSum
            {
                get { return xCoordinateSum; }
            }

            internal double YCoordinateSum
            {
                get { return yCoordinateSum; }
            }

            internal double ZCoordinateSum
            {
                get { return zCoordinateSum; }
            }

            internal double XMinimum
            {
                get { return xMinimum; }
            }

            internal double YMinimum
            {
                get { return yMinimum; }
            }

            /// <summary>
            /// Normal formatted to two decimals using the current culture, for example "0.00 ,0.00
            /// ,1.00" for an upward face. Returns an empty string when there is no face.
            /// </summary>
            internal string Normal
            {
                get
                {
                    if (Face != null)
                    {
                        return string.Format("{0:F02} ,{1:F02} ,{2:F02}", Face.Normal.X, Face.Normal.Y, Face.Normal.Z);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }

            /// <summary>
            /// C# runs field initializers before the constructor body, so both minima start at
            /// Double.MaxValue before CalculateCoordinateSum lowers them, even though these fields
            /// are declared below it. If the chosen loop has no edges, the minima stay at MaxValue
            /// and all sums stay 0.
            /// </summary>
            private double xMinimum = Double.MaxValue;
            private double yMinimum = Double.MaxValue;


            public PlanarFaceWrapper(PlanarFace face)
            {
                // The assignment sets Face first, and the same face is then measured.
                CalculateCoordinateSum(Face = face, out xCoordinateSum, out yCoordinateSum, out zCoordinateSum);
            }

            private void CalculateCoordinateSum(PlanarFace face, out double xSum, out double ySum, out double zSum)
            {
                xSum = 0;
                ySum = 0;
                zSum = 0;

                XYZ a = new XYZ();
                XYZ b = new XYZ();
                XYZ c = new XYZ();
                XYZ d = new XYZ();

                double maxEdgeLenght = 0;
                double lenghtTemp;
                EdgeArray maxEdgeLoop = new EdgeArray();
                // Picks the loop with the largest total approximate edge length, which for a face
                // with holes is normally the outer boundary. A loop only wins with a strictly
                // greater length, so among equal lengths the first one is kept.
                foreach (EdgeArray curLoop in face.EdgeLoops)
                {
                    lenghtTemp = 0;
                    foreach (Edge curEdge in curLoop)
                    {
                        lenghtTemp += curEdge.ApproximateLength;
                    }
                    if (lenghtTemp > maxEdgeLenght)
                    {
                        maxEdgeLenght = lenghtTemp;
                        maxEdgeLoop = curLoop;
                    }
                }

                List<Edge> revitEdgeList = new List<Edge>();
                foreach (Edge revitEdge in maxEdgeLoop)
                {
                    revitEdgeList.Add(revitEdge);
                }

                // Each edge is paired with the next one, and the last edge with the first, so
                // every corner shared by consecutive edges is counted exactly once. Example:
                // square corners (0,0,z), (2,0,z), (2,2,z), (0,2,z) give xSum 4, ySum 4, zSum 4z,
                // and minima 0 and 0.
                for (int i = 0; i < revitEdgeList.Count; i++)
                {
                    int next = i + 1;
                    a = CommonPoint(revitEdgeList[i], next < revitEdgeList.Count ? revitEdgeList[next] : revitEdgeList[0]);
                    xSum += a.X;
                    ySum += a.Y;
                    zSum += a.Z;
                    xMinimum = Math.Min(a.X, xMinimum);
                    yMinimum = Math.Min(a.Y, yMinimum);
                }
            }

            /// <summary>
            /// Returns whichever endpoint of edgeA coincides, by IsSimilar, with either endpoint of
            /// edgeB. The loop relies on consecutive edges sharing an endpoint, since the result is
            /// dereferenced without a check.
            /// </summary>
            private XYZ CommonPoint(Edge edgeA, Edge edgeB)
            {
                XYZ pointA_1 = edgeA.Evaluate(0.0);
                XYZ pointA_2 = edgeA.Evaluate(1.0);
                XYZ pointB_1 = edgeB.Evaluate(0.0);
                XYZ pointB_2 = edgeB.Evaluate(1.0);

                if (pointA_1.IsSimilar(pointB_1) || pointA_1.IsSimilar(pointB_2))
                    return pointA_1;
                else if (pointA_2.IsSimilar(pointB_1) || pointA_2.IsSimilar(pointB_2))
                    return pointA_2;
                else
                    return null;
            }

            /// <summary>
            /// Orders wrappers by the culture-sensitive comparison of their formatted normals. It
            /// returns -1 whenever either argument is null.
            /// </summary>
            public int Compare(PlanarFaceWrapper x, PlanarFaceWrapper y)
            {
                if (x != null && y != null)
                {
                    return x.Normal.CompareTo(y.Normal);
                }
                else
                    return -1;
            }
        }

        private List<PlanarFaceWrapper> _faceWrappers = new List<PlanarFaceWrapper>();

        public FaceCollection(List<PlanarFace> planars)
        {
            foreach (PlanarFace face in planars)
            {
                _faceWrappers.Add(new PlanarFaceWrapper(face));
            }
            // Sorts by one string made of the normal and the three default-formatted sums. Numbers
            // are therefore compared as text, so a sum of 10 orders before 9. The order decides
            // which face FindSimilar takes first and tests first.
            _faceWrappers.Sort
                (
                    delegate(PlanarFaceWrapper arg1, PlanarFaceWrapper arg2)
                    {
                        string normal1 = string.Format("{0} {1} {2} {3}",
                            arg1.Normal, arg1.XCoordinateSum, arg1.YCoordinateSum, arg1.ZCoordinateSum);
                        string normal2 = string.Format("{0} {1} {2} {3}",
                            arg2.Normal, arg2.XCoordinateSum, arg2.YCoordinateSum, arg2.ZCoordinateSum);
                        return normal1.CompareTo(normal2);
                    }
                );
        }

        /// <summary>
        /// Each FindSimilar call removes at least the first wrapper, so the loop ends. A single
        /// unmatched wrapper is left over. Because the wrappers are consumed, a second call returns
        /// an empty list.
        /// </summary>
        public List<PlanarFace> Extract()
        {
            List<PlanarFace> faces = new List<PlanarFace>();

            if (_faceWrappers != null)
            {
                while (_faceWrappers.Count > 1)
                {
                    PlanarFace suitableFace = FindSimilar();

                    if (suitableFace != null)
                        faces.Add(suitableFace);
                }
            }
            return faces;
        }

        /// <summary>
        /// Takes the first wrapper and looks for the first later one whose area, XMinimum and
        /// YMinimum all differ from it by less than 4.0. The same bound is used for area and for
        /// coordinates. The first wrapper is removed either way. A matched partner is removed too,
        /// and the face with the larger Z sum is returned, with ties going to the partner. Example:
        /// areas 10 and 12, X minima 0 and 1, Y minima 0 and 3.9 form a pair. With Z sums 30 and 6,
        /// the first face is returned. Without a match the method returns null.
        /// </summary>
        private PlanarFace FindSimilar()
        {
            PlanarFaceWrapper curFaceWrap;
            PlanarFaceWrapper similarFaceWrap = null;
            bool existSimilarFace = false;

            int count = _faceWrappers.Count;
            const double TOLERANCE = 4.0;

            // Необходимо минимум 2 грани
            if (count > 1)
            {
                // Вытаскиваем одну для анализа
                curFaceWrap = _faceWrappers[0];

                for (int i = 1; i < count; i++)
                {
                    // Вытаскиваем из списка следующую первому элементу грань
                    similarFaceWrap = _faceWrappers[i];

                    // Если найдена схожая грань, proceeding
                    if (Math.Abs(similarFaceWrap.Face.Area - curFaceWrap.Face.Area) < TOLERANCE &&
                        Math.Abs(similarFaceWrap.XMinimum - curFaceWrap.XMinimum) < TOLERANCE &&
                        Math.Abs(similarFaceWrap.YMinimum - curFaceWrap.YMinimum) < TOLERANCE)
                    {
                        existSimilarFace = true;
                        break;
                    }
                }

                // Удаляем первый элемент
                _faceWrappers.Remove(curFaceWrap);

                if (existSimilarFace)
                {
                    // Тоже удаляем
                    _faceWrappers.Remove(similarFaceWrap);
                    // Возвращаем на выше расположенную
                    if (curFaceWrap.ZCoordinateSum > similarFaceWrap.ZCoordinateSum)
                    {
                        return curFaceWrap.Face;
                    }
                    else
                    {
                        return similarFaceWrap.Face;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sums Z over the vertices of the face's triangulated mesh. This is a different point set
        /// from the loop corners the wrapper uses.
        /// </summary>
        private double CountZCordinatesSum(PlanarFace face)
        {
            double zSum = 0;
            foreach (XYZ point in face.Triangulate().Vertices)
            {
                zSum += point.Z;
            }
            return zSum;
        }
    }
}
