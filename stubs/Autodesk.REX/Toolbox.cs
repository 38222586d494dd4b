// Stand-in for the extension framework's toolbox control (Autodesk.REX.Controls.CREXToolbox).
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.REX.Controls.CREXToolbox
{
    public class ItemSelectionEventArgs : EventArgs
    {
        public readonly Toolbox.Item Item;

        public ItemSelectionEventArgs(Toolbox.Item Item)
        {
            this.Item = Item;
        }
    }

    /// <summary>
    /// A list of items (the pages of an extension) under category tabs; picking an item raises
    /// SelectItem. The list draws with system colours; the colour properties are kept for the
    /// designer.
    /// </summary>
    public class Toolbox : UserControl
    {
        public class Tab
        {
            public string Name;
            public object Tag;
            public string Text;
        }

        public class Item
        {
            public string Name;
            public object Tag;
            public string Text;
            public string Tooltip;

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// A collection that shows its changes in the list at once.
        /// </summary>
        public class ItemCollection<T> : Collection<T>
        {
            private readonly Action Changed;

            internal ItemCollection(Action Changed)
            {
                this.Changed = Changed;
            }

            public void AddRange(T[] Values)
            {
                foreach (T Value in Values)
                    Items.Add(Value);
                Changed();
            }

            protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Changed(); }
            protected override void ClearItems() { base.ClearItems(); Changed(); }
        }

        private readonly ListBox List = new ListBox();
        private readonly ToolTip Tip = new ToolTip();

        public ItemCollection<Tab> Categories { get; private set; }
        public ItemCollection<Item> Items { get; private set; }
        public string SelectedCategory { get; set; }
        public bool ShowItemMenu { get; set; }
        public bool ShowTabMenu { get; set; }
        public Color BorderColor { get; set; }
        public Color ItemHoverColorBottom { get; set; }
        public Color ItemSelectColor { get; set; }
        public Color ItemSelectColorBottom { get; set; }
        public Color ItemSelectHoverColorBottom { get; set; }
        public Color TabSelectColorBottom { get; set; }

        public event EventHandler<ItemSelectionEventArgs> SelectItem;

        public Toolbox()
        {
            Categories = new ItemCollection<Tab>(delegate { });
            Items = new ItemCollection<Item>(FillList);
            SelectedCategory = "";
            List.Dock = DockStyle.Fill;
            List.IntegralHeight = false;
            List.SelectedIndexChanged += List_SelectedIndexChanged;
            List.MouseMove += List_MouseMove;
            Controls.Add(List);
        }

        private void FillList()
        {
            List.BeginUpdate();
            List.Items.Clear();
            foreach (Item Value in Items)
                List.Items.Add(Value);
            List.EndUpdate();
        }

        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            Item Selected = List.SelectedItem as Item;
            if (Selected != null && SelectItem != null)
                SelectItem(this, new ItemSelectionEventArgs(Selected));
        }

        private void List_MouseMove(object sender, MouseEventArgs e)
        {
            int Index = List.IndexFromPoint(e.Location);
            string Text = Index >= 0 ? ((Item)List.Items[Index]).Tooltip : null;
            if (Tip.GetToolTip(List) != (Text ?? ""))
                Tip.SetToolTip(List, Text);
        }
    }

    /// <summary>
    /// The toolbox as an extension's main control hosts it; ShowMenus sets both menu flags.
    /// </summary>
    public class HostToolbox : Toolbox
    {
        public HostToolbox(bool ShowMenus)
        {
            ShowItemMenu = ShowMenus;
            ShowTabMenu = ShowMenus;
        }
    }
}
