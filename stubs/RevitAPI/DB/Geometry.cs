// Stand-in for the host CAD program's API (Autodesk.Revit.DB): geometry made of straight edges and planar faces.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class GeometryObject
    {
    }

    public class Options
    {
        public bool ComputeReferences { get; set; }
    }

    public abstract class Curve : GeometryObject
    {
    }

    /// <summary>A straight segment from end point 0 to end point 1.</summary>
    public class Line : Curve
    {
        private readonly XYZ start, end;

        internal Line(XYZ start, XYZ end)
        {
            this.start = start;
            this.end = end;
        }

        public XYZ get_EndPoint(int index)
        {
            return index == 0 ? start : end;
        }

        /// <summary>
        /// The point at the parameter: normalized, 0 is end point 0 and 1 is end point 1;
        /// otherwise the parameter is the distance from end point 0.
        /// </summary>
        public XYZ Evaluate(double parameter, bool normalized)
        {
            return start + (normalized ? end - start : (end - start).Normalize()).Multiply(parameter);
        }
    }

    /// <summary>A straight edge of a planar face.</summary>
    public class Edge : GeometryObject
    {
        private readonly XYZ start, end;
        private readonly Face[] faces = new Face[2];

        internal Edge(XYZ start, XYZ end, Face face)
        {
            this.start = start;
            this.end = end;
            faces[0] = face;
        }

        public double ApproximateLength
        {
            get { return (end - start).GetLength(); }
        }

        /// <summary>The point at the normalized parameter: 0 is the start, 1 the end.</summary>
        public XYZ Evaluate(double param)
        {
            return start + (end - start).Multiply(param);
        }

        /// <summary>0 is the face the edge bounds, 1 the neighbouring face of the same solid (or null).</summary>
        public Face get_Face(int index)
        {
            return faces[index];
        }

        /// <summary>True when the other edge has the same two end points, either way round.</summary>
        internal bool Joins(Edge other)
        {
            return Near(start, other.end) && Near(end, other.start) || Near(start, other.start) && Near(end, other.end);
        }

        private static bool Near(XYZ a, XYZ b)
        {
            return (a - b).GetLength() < 1e-6;
        }

        internal void SetNeighbour(Face face)
        {
            faces[1] = face;
        }
    }

    public class EdgeArray : List<Edge>
    {
        public EdgeArrayIterator ForwardIterator()
        {
            return new EdgeArrayIterator(this);
        }
    }

    public class EdgeArrayIterator : APIIterator
    {
        internal EdgeArrayIterator(EdgeArray array) : base(array, false) { }
    }

    public class EdgeArrayArray : List<EdgeArray>
    {
    }

    public class Mesh : GeometryObject
    {
        internal Mesh(IList<XYZ> vertices)
        {
            Vertices = vertices;
        }

        public IList<XYZ> Vertices { get; private set; }
    }

    public abstract class Face : GeometryObject
    {
        public abstract EdgeArrayArray EdgeLoops { get; }
    }

    /// <summary>
    /// A flat face bounded by closed loops of points: the outline and the openings cut in it. The
    /// normal follows the order of the outline's points (right-hand rule).
    /// </summary>
    public class PlanarFace : Face
    {
        private readonly List<IList<XYZ>> loops;
        private readonly EdgeArrayArray edgeLoops = new EdgeArrayArray();

        public PlanarFace(params IList<XYZ>[] loops)
        {
            this.loops = loops.ToList();
            foreach (var loop in loops)
            {
                var edges = new EdgeArray();
                for (int i = 0; i < loop.Count; i++)
                    edges.Add(new Edge(loop[i], loop[(i + 1) % loop.Count], this));
                edgeLoops.Add(edges);
            }
            Normal = Newell(loops[0]).Normalize();
        }

        public XYZ Normal { get; private set; }

        public override EdgeArrayArray EdgeLoops
        {
            get { return edgeLoops; }
        }

        /// <summary>The outline's area less the openings' areas.</summary>
        public double Area
        {
            get { return loops.Select((loop, i) => (i == 0 ? 1 : -1) * Newell(loop).GetLength() / 2).Sum(); }
        }

        public Mesh Triangulate()
        {
            return new Mesh(loops.SelectMany(loop => loop).ToList());
        }

        /// <summary>Twice the loop's vector area.</summary>
        private static XYZ Newell(IList<XYZ> loop)
        {
            XYZ sum = new XYZ();
            for (int i = 0; i < loop.Count; i++)
                sum += loop[i].CrossProduct(loop[(i + 1) % loop.Count]);
            return sum;
        }
    }

    public class FaceArray : List<Face>
    {
    }

    /// <summary>A body bounded by faces; edges shared by two faces link them as neighbours.</summary>
    public class Solid : GeometryObject
    {
        private readonly FaceArray faces = new FaceArray();

        public Solid(IEnumerable<Face> faces)
        {
            this.faces.AddRange(faces);
            foreach (var face in this.faces)
                foreach (var other in this.faces.Where(f => f != face))
                    foreach (var edge in face.EdgeLoops.SelectMany(loop => loop))
                        if (other.EdgeLoops.SelectMany(loop => loop).Any(edge.Joins))
                            edge.SetNeighbour(other);
        }

        public FaceArray Faces
        {
            get { return faces; }
        }

        /// <summary>The edge loops of all faces.</summary>
        public EdgeArrayArray Edges
        {
            get
            {
                var edges = new EdgeArrayArray();
                foreach (var face in faces)
                    edges.AddRange(face.EdgeLoops);
                return edges;
            }
        }
    }

    public class GeometryObjectArray : List<GeometryObject>
    {
    }

    public class GeometryElement : GeometryObject
    {
        internal GeometryElement(IEnumerable<GeometryObject> objects)
        {
            Objects = new GeometryObjectArray();
            Objects.AddRange(objects);
        }

        public GeometryObjectArray Objects { get; private set; }
    }
}
