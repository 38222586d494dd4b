/*
 * Before construction, rebuilds each beam system face's rafter list from the creation states the
 * extension's tracker holds for that face. While doing so it records whether any rafter was
 * changed outside the extension, and ExecutionResults reports that once in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.ApplicationServices;
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ConcreteElements;


namespace REX.WoodenConstruction
{
    class PreConstructingVisitor : Visitor
    {
        internal PreConstructingVisitor(Autodesk.Revit.ApplicationServices.Application app, Extension ext, List<Element> elementList)
            : base(elementList)
        {
            this._app = app;
            this._ext = ext;
            this._tracker = ext.Data.Tracker;
        }

        /// <summary>
        /// The list is cleared only when the tracker has at least one state for the face, so a face
        /// without tracked states keeps its current rafters; new rafters are appended in the
        /// tracker's order.
        /// </summary>
        internal override Boolean Visit(BeamSystemFace element)
        {
            bool first = true;

            foreach (CreationState state in _tracker.GetStateGroup(element.Id, ElementType.Face))
            {
                if (first)
                {
                    element.Rafters.Clear();
                    first = false;
                }
                RafterPosition rafter;
                rafter = new RafterPosition(this._app, state);
                // The flag only ever turns on: once one rafter reports an external change it stays
                // true for the rest of the visit.
                if (!_modyfication) _modyfication = rafter.ExternalModyfication;
                element.Rafters.AddLast(rafter);               
            }

            return true;
        }


        /// <summary>
        /// Rafter positions need no work in this pass.
        /// </summary>
        internal override Boolean Visit(RafterPosition element)
        {
            return true;
        }


        internal override void ExecutionResults()
        {
            if (_modyfication) MessageBox.Show("Some beams were edit apart from the extensiom");
        }

        Autodesk.Revit.ApplicationServices.Application _app;
        Extension _ext;
        ElementTracker _tracker;
        /// <summary>
        /// Starts false and is read only by ExecutionResults.
        /// </summary>
        Boolean _modyfication;
    }
}
