/*
 * Abstract base for wood construction elements that ties an integer Revit element id to a Revit
 * family instance. It also holds a state and width and height values, and raises PropertyChanged
 * so bound views refresh. The setters of ElementState, WidthDisplay and HeightDisplay notify
 * through OnPropertyChanged, which calls the privately held handler. SetFamilyInstance caches the
 * instance found for the current Id in a field, while the static GetFamilyInstance only returns
 * the instance for any given id. Visitors reach elements through Accept.
 */
using CommonControls;
using REX.Common;
using REX.WoodenConstruction.Enums;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Shapes;

namespace REX.WoodenConstruction.Main.Abstract
{
    /// <summary>
    /// Class describes a base element
    /// </summary>
    public abstract class Element : INotifyPropertyChanged
    {
        /// <summary>
        /// Filled by SetFamilyInstance. It stays unchanged for a negative Id and becomes null when
        /// the document element is missing or is not a FamilyInstance.
        /// </summary>
        internal Autodesk.Revit.DB.FamilyInstance instance;

        /// <summary>
        /// Creates a base element. Sets default values
        /// </summary>
        /// <param name="_id">Id of base element</param>
        public Element(int _id)
        {
            ElementState = ElementState.Undefine;
            Id = _id;
            ExternalModyfication = false;
            Visual = new System.Collections.Generic.List<Shape>();
        }

        internal void SetFamilyInstance(Autodesk.Revit.DB.Document doc)
        {
            // A negative id such as -1 means no Revit element exists yet, so no lookup is made.
            if (this.Id > -1)
            {
                Autodesk.Revit.DB.ElementId id = new Autodesk.Revit.DB.ElementId(this.Id);
                this.instance = doc.GetElement(id) as Autodesk.Revit.DB.FamilyInstance;
            }
        }

        /// <summary>
        /// Does the same lookup as SetFamilyInstance for any id without storing the result,
        /// returning null for negative ids or non-family-instance elements.
        /// </summary>
        internal static Autodesk.Revit.DB.FamilyInstance GetFamilyInstance(Autodesk.Revit.DB.Document doc, int Id)
        {
            if (Id > -1)
            {
                Autodesk.Revit.DB.ElementId id = new Autodesk.Revit.DB.ElementId(Id);
                return doc.GetElement(id) as Autodesk.Revit.DB.FamilyInstance;
            }
            return null;
        }

        /// <summary>
        /// Element state
        /// </summary>
        public ElementState ElementState
        {
            get { return elementState; }
            set
            {
                elementState = value;
                OnPropertyChanged("ElementState");
                // ElementStateDisplay is derived from elementState, so anything bound to it must
                // also be told whenever the state changes.
                OnPropertyChanged("ElementStateDisplay");
            }
        }

        public string ElementStateDisplay
        {
            // Uses the enum member name as the resource key, so the Undefine state reads the entry
            // named "Undefine"; a missing entry gives null.
            get { return ResourcesCore.CommonStrings.ResourceManager.GetString(elementState.ToString()); }
        }

        /// <summary>
        /// Revit element Id
        /// </summary>
        public int Id { get; protected set; }

        /// <summary>
        /// True if element was changed in Revit
        /// </summary>
        public bool ExternalModyfication { get; protected set; }

        private ElementState elementState;
        private System.ComponentModel.PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// Created for length units, so the display value read and written through WidthDisplay
        /// passes through this RexValue rather than a plain field.
        /// </summary>
        private RexValue width = new RexValue(REXUnits.EnumUnits.Dimensions_Length, Autodesk.REX.Common.REXInterfaceType.WIDTH);

        public virtual double WidthDisplay
        {
            get { return width.Display; }
            set
            {
                width.Display = value;
                OnPropertyChanged("WidthDisplay");
            }
        }

        private RexValue height = new RexValue(REXUnits.EnumUnits.Dimensions_Length, Autodesk.REX.Common.REXInterfaceType.WIDTH);

        public virtual double HeightDisplay
        {
            get { return height.Display; }
            set
            {
                height.Display = value;
                OnPropertyChanged("HeightDisplay");
            }
        }

        internal RexValue Width { get { return width; } }
        internal RexValue Height { get { return height; } }

        public double InterfaceWidth { get; set; }

        public double InterfaceHeight { get; set; }

        public System.Collections.Generic.List<System.Windows.Shapes.Shape> Visual { get; set; }

        /// <summary>
        /// Full name
        /// </summary>
        public virtual string Label
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Short name
        /// </summary>
        public virtual string ShortLabel
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Subclasses may override this so the visitor receives the concrete element type.
        /// </summary>
        internal virtual void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Copies the three coordinates one to one, with no unit conversion.
        /// </summary>
        protected Autodesk.Revit.DB.XYZ CreationXyzToXyz(CreationState.XYZ xyz)
        {
            return new Autodesk.Revit.DB.XYZ(xyz.X, xyz.Y, xyz.Z);
        }

        public Type Type
        {
            get { return GetType(); }
            set { }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized locks the element during add and remove, so concurrent subscriptions
            // cannot lose a handler.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                propertyChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                propertyChanged -= value;
            }
        }
        
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the delegate is null and no event is raised.
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
