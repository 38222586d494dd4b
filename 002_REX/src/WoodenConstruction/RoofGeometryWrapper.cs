using System;
using System.Collections.Generic;
using System.Reflection;
using REX.WoodenConstruction.Enums;
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ConcreteElements;

namespace REX.WoodenConstruction
{
    /// <summary>
    /// The roof model: its faces and their outlines, the ridges and hips/valleys lying on the edges
    /// that neighbouring faces share, and the ids of model elements queued for deletion. Saved
    /// whole with the roof; PostDeserialization joins the parts again after loading.
    /// </summary>
    [Serializable]
    internal class RoofGeometryWrapper
    {
        private readonly List<BeamSystemFace> roofSystemFaces;
        private readonly List<MainEdgeLoop> roofSurfaces = new List<MainEdgeLoop>();
        private readonly List<Ridge> ridgePositons = new List<Ridge>();
        private readonly List<HipValley> hipValleyPositons = new List<HipValley>();
        private readonly List<int> deletedElements = new List<int>();

        internal RoofGeometryWrapper(List<BeamSystemFace> faces)
        {
            roofSystemFaces = faces;
            faces.ForEach(face => roofSurfaces.Add(face.EdgeLoop));
        }

        internal List<MainEdgeLoop> RoofSurfaces
        {
            get { return roofSurfaces; }
        }

        internal List<BeamSystemFace> RoofSystemFaces
        {
            get { return roofSystemFaces; }
        }

        internal List<Ridge> RidgePositons
        {
            get { return ridgePositons; }
        }

        internal List<HipValley> HipValleyPositons
        {
            get { return hipValleyPositons; }
        }

        internal List<int> DeletedElements
        {
            get { return deletedElements; }
        }

        /// <summary>
        /// Gives every face the rafter sizes, cutting and spacing worked out for the roof, and
        /// turns each edge shared by two faces into a ridge, hip or valley. Ridges are handed to
        /// both of their faces, so rafter positions computed afterwards line up along them.
        /// </summary>
        internal void Initialize(Extension ext)
        {
            foreach (BeamSystemFace face in roofSystemFaces)
            {
                face.Width.Interface = ext.Data.RafterWidth;
                face.Height.Interface = ext.Data.RafterHeigth;
                face.Cutting.Interface = ext.Data.RafterCuting;
                // FixedSpacing is in millimetres, base lengths are in metres.
                face.Spacing.Base = ext.Data.FixedSpacing / 1000;
            }

            for (int i = 0; i < roofSystemFaces.Count; i++)
            {
                for (int j = i + 1; j < roofSystemFaces.Count; j++)
                {
                    EdgePosition common;
                    while ((common = roofSystemFaces[i].FindCommonEdge(roofSystemFaces[j])) != null)
                    {
                        switch (common.Type)
                        {
                            case EdgeType.Ridge:
                                Ridge ridge = new Ridge(common);
                                ridgePositons.Add(ridge);
                                roofSystemFaces[i].AddRidge(ridge);
                                roofSystemFaces[j].AddRidge(ridge);
                                break;
                            case EdgeType.Hip:
                                hipValleyPositons.Add(new Hip(common));
                                break;
                            case EdgeType.Valley:
                                hipValleyPositons.Add(new Valley(common));
                                break;
                        }
                    }
                }
            }

            uint number = 1;
            foreach (Ridge ridge in ridgePositons)
            {
                ridge.ElementNumber = number++;
                ridge.Width.Interface = ext.Data.RafterWidth;
                ridge.Height.Interface = ext.Data.RafterHeigth;
                hipValleyPositons.ForEach(hv => ridge.CheckNodeAssociation(hv));
                hipValleyPositons.ForEach(hv => ridge.CheckValley(hv));
            }

            number = 1;
            foreach (HipValley hv in hipValleyPositons)
            {
                hv.ElementNumber = number++;
                hv.Width.Interface = ext.Data.RafterWidth;
                hv.Height.Interface = ext.Data.RafterHeigth;
            }
        }

        /// <summary>
        /// Runs after the wrapper was read back: ridges and hips/valleys find their faces by id,
        /// girders their hips/valleys by index, collars their rafters, and ridge ends their
        /// hips/valleys again.
        /// </summary>
        internal void PostDeserialization()
        {
            ridgePositons.ForEach(ridge => ridge.SetFaceAfterDeserialization(roofSystemFaces));
            hipValleyPositons.ForEach(hv => hv.SetFaceAfterDeserialization(roofSystemFaces));
            roofSurfaces.ForEach(loop => loop.ForEach(edge => edge.SetFaceAfterDeserialization(roofSystemFaces)));
            roofSystemFaces.ForEach(face => face.Griders.ForEach(grider => grider.SetHipValley(hipValleyPositons)));
            foreach (Ridge ridge in ridgePositons)
            {
                hipValleyPositons.ForEach(hv => ridge.CheckValley(hv));
                ridge.SetCollars();
            }
        }

        /// <summary>
        /// The hip or valley lying on the given edge, or null for an edge that is neither.
        /// </summary>
        internal HipValley GetHipValey(EdgePosition edge)
        {
            return hipValleyPositons.Find(hv => hv.IsAlmostEqual(edge));
        }

        /// <summary>
        /// Creates a visitor of the given type over the faces, ridges and hips/valleys. The type
        /// needs a constructor taking the host application, the extension and the element list.
        /// </summary>
        internal Visitor CreateVisitror(Autodesk.Revit.ApplicationServices.Application app, Extension ext, Type visitorType)
        {
            return (Visitor)Activator.CreateInstance(visitorType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { app, ext, Elements() }, null);
        }

        /// <summary>
        /// Releases the shapes drawn for the model and empties the wrapper.
        /// </summary>
        internal void CleanUp()
        {
            new CleanUpVisitor(Elements()).Execute();
            roofSystemFaces.Clear();
            roofSurfaces.Clear();
            ridgePositons.Clear();
            hipValleyPositons.Clear();
            deletedElements.Clear();
        }

        private List<Element> Elements()
        {
            List<Element> elements = new List<Element>(roofSystemFaces);
            elements.AddRange(ridgePositons);
            elements.AddRange(hipValleyPositons);
            return elements;
        }
    }
}
