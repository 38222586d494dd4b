/*
 * Releases the visual shapes of a list of elements. Each Visit clears an element's Visual and sets
 * it to null. BeamSystemFace visits also go to its rafters and Griders, and Ridge visits also go
 * to its collar candidates and collars.
 */
using System.Collections.Generic;
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ConcreteElements;

namespace REX.WoodenConstruction
{
    internal class CleanUpVisitor : Visitor
    {
        #region Public Constructors

        internal CleanUpVisitor(List<Element> list) : base(list)
        {
        }

        #endregion

        /// <summary>
        /// The null check makes a second visit to the same element do nothing.
        /// </summary>
        private void ClearShapes(Element element)
        {
            if (element.Visual != null)
            {
                element.Visual.Clear();

                element.Visual = null;
            }
        }

        internal override bool Visit(Element element)
        {
            ClearShapes(element);

            return true;
        }

        internal override bool Visit(BeamSystemFace element)
        {
            ClearShapes(element);

            foreach (RafterPosition r in element.Rafters)
            {
                // The overload is chosen by the static type: r is a RafterPosition and gets that
                // overload, while Element-typed children get only the Element overload, so their
                // own children are not visited.
                Visit(r);
            }

            foreach (Element gr in element.Griders)
            {
                Visit(gr);
            }

            return true;
        }

        internal override bool Visit(RafterPosition element)
        {
            ClearShapes(element);

            return true;
        }

        internal override bool Visit(EdgePosition element)
        {
            ClearShapes(element);

            return true;
        }

        internal override bool Visit(Ridge element)
        {
            ClearShapes(element);

            foreach (Element rp in element.CollarCandidateList)
            {
                Visit(rp);
            }

            foreach (Element c in element.Collars)
            {
                Visit(c);
            }

            return true;
        }
    }
}
