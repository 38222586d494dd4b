/*
 * Walks roof elements after construction and gathers the integer ids of their Revit instances into
 * one list. AddID skips repeats and gives each newly seen element the selected roof as host
 * through Parameters. Ridges and beam system faces advance the progress bar, and Steps sizes it
 * from the roof geometry. Callers read the gathered ids with GetListId after the walk.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PLogTools;
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ConcreteElements;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace REX.WoodenConstruction {
    /// <summary>
    /// Visiter for the post construction
    /// </summary>
    internal class PostConstructingVisitor : Visitor {
        private Autodesk.Revit.ApplicationServices.Application _app;
        private Extension _ext;

        /// <summary>
        /// Optional; when left null, ids are still collected but no host is set.
        /// </summary>
        internal REX.Common.Revit.Parameters.REXParameters Parameters {
            get;
            set;
        }

        /// <summary>
        /// id list for the postconstructing method
        /// </summary>
        List<int> listId = new List<int>();

        /// <summary>
        /// PostConstructingVisitor contstructor
        /// </summary>
        /// <param name="app"></param>
        internal PostConstructingVisitor(Autodesk.Revit.ApplicationServices.Application app, Extension ext, List<REX.WoodenConstruction.Main.Abstract.Element> elementList) : base(elementList) {  
            _app = app;
            _ext = ext;
        }

        private void Step() {
            if (_progress != null) {
                // Shows the share done after this step, e.g. Position 4 of 10 Steps gives 5/10,
                // formatted as a percentage with two decimals such as 50.00 %.
                string description = string.Format("finished: {0}", ((double)(_progress.Position + 1) / (double)_progress.Steps).ToString("P02"));
                _progress.Step("Save progress", description);
            }
        }

        internal override int Steps() {

            if (_ext != null) {

                int stepCount = 100;

                // The bar size is the sum of the hip/valley, ridge and face counts, e.g. 4 + 1 + 2
                // = 7; without an extension the base count is used.
                stepCount = _ext.Data.RoofGeometry.HipValleyPositons.Count;
                stepCount += _ext.Data.RoofGeometry.RidgePositons.Count;
                stepCount += _ext.Data.RoofGeometry.RoofSystemFaces.Count;

                return stepCount;
            }

            return base.Steps();
        }

        private void AddID(REX.WoodenConstruction.Main.Abstract.Element element) {
            if (element.instance != null) {
                // Only an id's first visit sets the host; the id is recorded even when Parameters
                // or the selected roof is missing, so a later visit won't set it either.
                if (!listId.Contains(element.instance.Id.IntegerValue)) {
                    if (Parameters != null && _ext.SelectedRoof != null) {
                        Parameters.SetHostId(_ext.SelectedRoof, element.instance);
                    }
                    listId.Add(element.instance.Id.IntegerValue);
                }
            }
        }

        internal override bool Visit(REX.WoodenConstruction.Main.Abstract.Element element) {
            return true;
        }

        internal override bool Visit(REX.WoodenConstruction.Main.ConcreteElements.EdgePosition element) {
            
            AddID(element);          
       
            return true;
        }
        
        internal override bool Visit(REX.WoodenConstruction.Main.ConcreteElements.Ridge element) {
            
            AddID(element);

            Step();

            // Records the id and steps, then leaves the return value to the base visitor.
            return base.Visit(element);
        }

        internal override bool Visit(BeamSystemFace face) {

            foreach (Grider grider in face.Griders) {
                AddID(grider);
            }

            foreach (MainEdgeLoop.RoofOpening op in face.EdgeLoop.Openings) {
                // Openings and rafter positions get listId itself, so any repeat check or host
                // setting for their ids is left to those methods, not AddID.
                op.AddFramesListId(listId);
            }

            Step();

            return true;
        }
        
        internal override bool Visit(RafterPosition element) {

            element.InsertId(listId);
            
            return true;
        }

        internal override void ExecutionResults() {
        }


        /// <summary>
        /// Returns the live list, not a copy, so changes the caller makes reach the visitor's own
        /// list.
        /// </summary>
        internal List<int> GetListId() {
         
            return listId;
        }
    }
}
