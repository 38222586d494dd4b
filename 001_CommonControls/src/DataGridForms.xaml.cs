/*
 * Hosts a Windows Forms DataGridView inside a WPF user control and wires the grid's events in the
 * constructor. Right clicks record the hit row and column property name, then show the
 * caller-filled context menu with item visibility chosen by item count. Left clicks and key
 * releases track only the hit row. Numeric text cells turn green while edited and back to white
 * afterwards, the editing text box is coloured by whether its text parses as a double, and grid
 * data errors are kept from throwing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms;

namespace CommonControls
{
    /// <summary>
    /// Interaction logic for DataGridForms.xaml
    /// </summary>
    public partial class DataGridForms : System.Windows.Controls.UserControl
    {
        DataGridView innerDataGrid;
        ContextMenuStrip contextMenu;
        /// <summary>
        /// Value of the numeric cell when its edit began, with int values converted to double.
        /// </summary>
        double editStartValue;

        public DataGridView InnerDataGrid
        {
            get { return this.innerDataGrid; }
        }

        public ToolStripItemCollection ContextMenuItems
        {
            get { return this.contextMenu.Items; }
        }

        public int HitColumnIndex { get; set; }
        /// <summary>
        /// Row of the last click or key release, or -1 when it landed outside any row.
        /// </summary>
        public int HitRowIndex { get; private set; }

        public double SectionWidthVaule { get; set; }

        public ContextMenuStrip ContextMenu
        {
            get
            {
                return contextMenu;
            }
        }

        public string HitColumnPropertyName { get; set; }

        public DataGridForms()
        {
            InitializeComponent();
            this.innerDataGrid = new DataGridView();

            // Places the grid in the host element declared in XAML, so it shows inside the WPF
            // control.
            this.formHost.Child = this.InnerDataGrid;
            this.InnerDataGrid.KeyUp += new System.Windows.Forms.KeyEventHandler(InnerDataGrid_KeyUp);
            this.InnerDataGrid.CellEndEdit += new DataGridViewCellEventHandler(InnerDataGrid_CellEndEdit);
            this.InnerDataGrid.MouseClick += new MouseEventHandler(InnerDataGrid_MouseClick);
            this.InnerDataGrid.DataError += new DataGridViewDataErrorEventHandler(InnerDataGrid_DataError);
            this.InnerDataGrid.CellBeginEdit += new DataGridViewCellCancelEventHandler(InnerDataGrid_CellBeginEdit);
            this.InnerDataGrid.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(InnerDataGrid_EditingControlShowing);
            // The menu starts empty, so callers must add items through ContextMenuItems before
            // right clicks show anything.
            this.contextMenu = new ContextMenuStrip();
            this.contextMenu.Size = new System.Drawing.Size(153, 70);
            this.contextMenu.Name = "contextMenuStrip1";
        }

        void InnerDataGrid_KeyUp(object o, System.Windows.Forms.KeyEventArgs x)
        {
            // With no current cell, as in an empty grid, no row is hit.
            this.HitRowIndex = this.InnerDataGrid.CurrentRow?.Index ?? -1;
        }
        void InnerDataGrid_CellEndEdit(object o, DataGridViewCellEventArgs x)
        {
            DataGridViewTextBoxCell cell = InnerDataGrid[x.ColumnIndex, x.RowIndex] as DataGridViewTextBoxCell;
            // Only the green set by CellBeginEdit is reset to white, so any other back colour a
            // cell carries stays as it is.
            if(cell!=null && cell.Style!=null && cell.Style.BackColor== System.Drawing.Color.FromArgb(153,255,153))
            {
                cell.Style.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            }
            this.InnerDataGrid.Refresh();
        }
        void InnerDataGrid_DataError(object o, DataGridViewDataErrorEventArgs x)
        {
            // Stops the grid from throwing when a value fails conversion or validation.
            x.ThrowException = false;
        }
        void InnerDataGrid_MouseClick(object o, MouseEventArgs x)
        {
            DataGridView grid = o as DataGridView;
            if (x.Button == System.Windows.Forms.MouseButtons.Right && grid != null)
            {
                DataGridView.HitTestInfo info = grid.HitTest(x.X, x.Y);
                this.HitRowIndex = info.RowIndex;
                // A click on a column header or empty area gives row -1, which is still stored
                // before returning, so no menu opens there.
                if (info.RowIndex < 0 || this.contextMenu.Items == null)
                {
                    return;
                }
                // A click on a row header hits the row but no column.
                this.HitColumnPropertyName = info.ColumnIndex < 0 ? null : grid.Columns[info.ColumnIndex].DataPropertyName;
                // Converts to screen coordinates and truncates to whole pixels for
                // ContextMenuStrip.Show; for example 120.7 becomes 120.
                System.Windows.Point contextMenuPoint = this.PointToScreen(new System.Windows.Point(x.X, x.Y));
                System.Drawing.Point showPoint = new System.Drawing.Point((int)contextMenuPoint.X, (int)contextMenuPoint.Y);
                // With four items the first is hidden and the other three shown; with one item it
                // is hidden; with any other count no menu is shown.
                if (this.contextMenu.Items.Count == 4)
                {
                    this.ContextMenuItems[0].Visible = false;
                    this.ContextMenuItems[1].Visible = true;
                    this.ContextMenuItems[2].Visible = true;
                    this.ContextMenuItems[3].Visible = true;
                    this.contextMenu.Show(showPoint);
                }
                else if (this.contextMenu.Items.Count == 1)
                {
                    this.ContextMenuItems[0].Visible = false;
                    this.contextMenu.Show(showPoint);
                }
            }
            else if (x.Button == System.Windows.Forms.MouseButtons.Left && grid != null)
            {
                // Left clicks update only the row; HitColumnPropertyName keeps its value from the
                // last right click.
                this.HitRowIndex = grid.HitTest(x.X, x.Y).RowIndex;
            }
        }

        void InnerDataGrid_CellBeginEdit(object o, DataGridViewCellCancelEventArgs x)
        {
            DataGridViewTextBoxCell cell = InnerDataGrid[x.ColumnIndex, x.RowIndex] as DataGridViewTextBoxCell;
            if (cell == null)
            {
                return;
            }
            // Only int and double values are marked and recorded; strings and other types start
            // editing unchanged.
            if ((cell.Value is double || cell.Value is int) && cell.Style != null)
            {
                cell.Style.BackColor = System.Drawing.Color.FromArgb(153, 255, 153);
                if (cell.Value is double)
                {
                    this.editStartValue = (double)cell.Value;
                }
                else if (cell.Value is int)
                {
                    // Converts the int through its text, so 42 becomes "42" and then 42.0.
                    this.editStartValue = double.Parse(cell.Value.ToString());
                }
            }
        }

        void InnerDataGrid_EditingControlShowing(object o, DataGridViewEditingControlShowingEventArgs x)
        {
            DataGridViewTextBoxEditingControl valueText = x.Control as DataGridViewTextBoxEditingControl;
            if (valueText == null)
                return; 
            // Only text box editors get live feedback on their text and the Return key handler.
            valueText.TextChanged += new EventHandler(TextChanged);
            valueText.KeyDown += new System.Windows.Forms.KeyEventHandler(valueText_KeyDown);
            
        }

        void valueText_KeyDown(object o, System.Windows.Forms.KeyEventArgs x)
        {
            if(x.KeyCode == System.Windows.Forms.Keys.Return)
            {
                // Leaves Return unhandled so the grid's own handling of that key still runs.
                x.Handled = false;
            }
        }
        void TextChanged(object o, System.EventArgs x)
        {
            DataGridViewTextBoxEditingControl valueText = o as DataGridViewTextBoxEditingControl;
            if (valueText != null)
            {
                double value;
                // Parsing follows the current culture; in an invariant-style culture "3.5" turns
                // the box green and "abc" turns it light red.
                if(double.TryParse(valueText.Text,out value))
                {
                    valueText.BackColor = System.Drawing.Color.FromArgb(153, 255, 153);
                }
                else
                {
                    valueText.BackColor = System.Drawing.Color.FromArgb(240, 128, 128);
                }
            }
        }
    }
}
