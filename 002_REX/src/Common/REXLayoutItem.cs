/*
 * Describes one entry of a layout list, either a group or a layout, with its names, description,
 * options value, image, and the dialog and view controls it shows. Every constructor overload ends
 * in the eight-argument one that takes an image index. That constructor sets the fields, marks the
 * item visible, selects tab page 0 and records the starting sizes of the dialog and view.
 * Overloads that take an image run it with index -1 and then store the image.
 */
namespace REX.Common
{

    public class REXLayoutItem
    {

        // PARAMETERS
        public bool Visible;
        public string GroupName;
        public string Name;
        public string Description;
        public long Options;
		public int ImageIndex;
		public System.Drawing.Image LayoutImage;
		public LayoutType Type;
		/// <summary>
		/// Starts as an empty list, so commands can be added without a null check unless the field
		/// is replaced.
		/// </summary>
		public System.Collections.Generic.List<string> DisableCommands = new System.Collections.Generic.List<string>();

		/// <summary>
		/// The members are numbered from 1, so the default value 0 matches neither of them.
		/// </summary>
		public enum LayoutType : int
        {
            Group = 1,
            Layout = 2

        }

        public System.Windows.Forms.Control      Dialog;
        public System.Windows.Forms.Control      View;
        public int                               ActiveTabPage;

        /// <summary>
        /// These are snapshots taken by the constructor and exposed read-only. Size is a value
        /// type, so later resizing of Dialog or View does not change them.
        /// </summary>
        private System.Drawing.Size              DefaultDialogSizeVal;
        private System.Drawing.Size              DefaultViewSizeVal;
        public System.Drawing.Size               DefaultDialogSize { get { return (DefaultDialogSizeVal); } }
        public System.Drawing.Size               DefaultViewSize { get { return (DefaultViewSizeVal); } }

        // Constructors / Destructors
        public REXLayoutItem(LayoutType Type, string Name, string GroupName, string Description) :
            this(Type, Name, GroupName, Description, 0, null, null, -1) { } 

        public REXLayoutItem(LayoutType Type, string Name, string GroupName, string Description, long Options) :
            this(Type, Name, GroupName, Description, Options, null, null, -1) { } 

        /// <summary>
        /// The SetupOptions overloads cast the value to long, so both kinds of overload end in the
        /// same Options field.
        /// </summary>
        public REXLayoutItem(LayoutType Type, string Name, string GroupName, string Description, REXUI.SetupOptions Options) :
            this(Type, Name, GroupName, Description, (long)Options, null, null, -1) { } 

        public REXLayoutItem(LayoutType Type, string Name, string GroupName, string Description, long Options, System.Windows.Forms.Control Dialog) :
            this(Type, Name, GroupName, Description, Options, Dialog, null, -1) { }

        public REXLayoutItem(LayoutType Type, string Name, string GroupName, string Description, REXUI.SetupOptions Options, System.Windows.Forms.Control Dialog) :
            this(Type, Name, GroupName, Description, (long)Options, Dialog, null, -1) { }

        public REXLayoutItem(LayoutType Type, string Name, string GroupName, string Description, long Options, System.Windows.Forms.Control Dialog, System.Windows.Forms.Control View) :
            this(Type, Name, GroupName, Description, Options, Dialog, View, -1) { }

        public REXLayoutItem(LayoutType Type, string Name, string GroupName, string Description, REXUI.SetupOptions Options, System.Windows.Forms.Control Dialog, System.Windows.Forms.Control View) :
            this(Type, Name, GroupName, Description, (long)Options, Dialog, View, -1) { }

        public REXLayoutItem(LayoutType Type, string Name, string GroupName, string Description, long Options, System.Windows.Forms.Control Dialog, System.Windows.Forms.Control View, System.Drawing.Image LayoutImage) :
            this(Type, Name, GroupName, Description, Options, Dialog, View, -1)
        {

            // This runs after the chained constructor, which set LayoutImage to null, so this
            // assignment is what keeps the image; ImageIndex stays -1.
            this.LayoutImage = LayoutImage;

        }

        public REXLayoutItem(LayoutType Type, string Name, string GroupName, string Description, REXUI.SetupOptions Options, System.Windows.Forms.Control Dialog, System.Windows.Forms.Control View, System.Drawing.Image LayoutImage) :
            this(Type, Name, GroupName, Description, (long)Options, Dialog, View, -1)
        {

            this.LayoutImage = LayoutImage;

        }

        /// <summary>
        /// Every other overload reaches this constructor, and it is the one that sets every field.
        /// </summary>
        public REXLayoutItem(LayoutType Type, string Name, string GroupName, string Description, long Options, System.Windows.Forms.Control Dialog, System.Windows.Forms.Control View, int ImageIndex)
        {

            // Initial
            this.Name = Name;
            this.GroupName = GroupName;
            this.Description = Description;
            this.Options = Options;
            this.Dialog = Dialog;
            this.View = View;
            this.ImageIndex = ImageIndex;
            this.Type = Type;
            this.Visible = true;
            this.LayoutImage = null;

            // A null control skips its line, leaving that default size at 0 by 0.
            if (this.Dialog != null) DefaultDialogSizeVal = this.Dialog.Size;
            if (this.View != null) DefaultViewSizeVal = this.View.Size;

            this.ActiveTabPage = 0;

        }

    }

}
