/*
 * Helpers for WinForms tool strips. They find an item by name through nested drop-downs, hide
 * redundant separators among the visible items, and insert a new button or menu item after a named
 * command with optional separators on either side. AddToolStripItem uses GetControl to locate the
 * anchor command and to decide whether the new item goes into the anchor's drop-down menu or into
 * the strip itself. Its HideCommands list lets the separator logic treat the named commands as
 * absent.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;

namespace REX.Common
{
    class REXUISupport
    {
        /// <summary>
        /// Depth-first search in item order with a case-sensitive name comparison; the first match
        /// wins, and null means no item or nested drop-down item has that name.
        /// </summary>
        public static ToolStripItem GetControl(ToolStrip Ctrl, string Name)
        {
            foreach (ToolStripItem Item in Ctrl.Items)
            {
                ToolStripItem GetItem = GetControl(Item, Name);
                if (GetItem != null) return GetItem;
            }
            return null;
        }

        /// <summary>
        /// Tests the item itself before descending into its drop-down items, so a parent outranks a
        /// child of the same name.
        /// </summary>
        public static ToolStripItem GetControl(ToolStripItem Ctrl, string Name)
        {
            if (Ctrl.Name == Name) return Ctrl;
            ToolStripDropDownItem Item = Ctrl as ToolStripDropDownItem;
            if (Item != null && Item.DropDownItems != null && Item.DropDownItems.Count > 0)
            {
                foreach (ToolStripItem It in Item.DropDownItems)
                {
                    ToolStripItem GetItem = GetControl(It, Name);
                    if (GetItem != null) return GetItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Only visible items are considered. In a run of separators with no visible command
        /// between them, all but the last are hidden. A separator with no visible item after it is
        /// hidden too. For [A, Sep1, B (hidden), Sep2, C], Sep1 is hidden and Sep2 stays.
        /// </summary>
        public static void HideToolStripSeparators(ToolStrip Container)
        {
            int lastSeparatorIndex = -1;
            int separatorStartIndex = -1;

            for (int i = 0; i < Container.Items.Count; i++)
            {
                ToolStripItem item = Container.Items[i];
                if (item.Visible == true)
                {
                    if (item is ToolStripSeparator)
                    {
                        separatorStartIndex = i;
                        // The separator remembered earlier had no visible command after it, so it
                        // is the earlier one of a run.
                        if (lastSeparatorIndex != -1)
                        {
                            Container.Items[lastSeparatorIndex].Visible = false;
                        }
                        lastSeparatorIndex = i;
                    }
                    else
                    {
                        if (separatorStartIndex == -1 && lastSeparatorIndex != -1)
                        {
                            Container.Items[lastSeparatorIndex].Visible = false;
                            lastSeparatorIndex = -1;
                        }

                        // A visible command follows the remembered separator, so that separator
                        // stays visible.
                        if (lastSeparatorIndex != -1)
                        {
                            lastSeparatorIndex = -1;
                        }
                        separatorStartIndex = i;
                    }
                }
            }
            // The last visible item was a separator; hide it.
            if (separatorStartIndex != -1 && lastSeparatorIndex != -1 && lastSeparatorIndex >= separatorStartIndex)
            {
                Container.Items[lastSeparatorIndex].Visible = false;
            }
        }

        /// <summary>
        /// Passes no HideCommands, so every existing item counts as a command when deciding on
        /// separators.
        /// </summary>
        public static ToolStripItem AddToolStripItem(ToolStrip Container, string InsertAfterCommandName, string Name, string Description, Image Image, bool SeparatorLeft, bool SeparatorRight, ToolStripItemDisplayStyle DisplayStyle)
        {
            return AddToolStripItem(Container, InsertAfterCommandName, Name, Description, Image, SeparatorLeft, SeparatorRight, DisplayStyle, null);
        }

        /// <summary>
        /// Returns the created item. If the anchor is missing or not found, the item is appended to
        /// the end of Container.
        /// </summary>
        public static ToolStripItem AddToolStripItem(ToolStrip Container, string InsertAfterCommandName, string Name, string Description, Image Image, bool SeparatorLeft, bool SeparatorRight, ToolStripItemDisplayStyle DisplayStyle, List<string> HideCommands)
        {
            int InsertPosition = -1;
            ToolStripDropDownMenu Ddm = null;

            if (!string.IsNullOrEmpty(InsertAfterCommandName))
            {
                ToolStripItem Ctrl = GetControl(Container, InsertAfterCommandName);
                if (Ctrl != null)
                {
                    // Exact type test: the anchor's owner counts as a drop-down menu only when it
                    // is exactly a ToolStripDropDownMenu, and then a ToolStripMenuItem is created
                    // instead of a ToolStripButton.
                    if (Ctrl.Owner.GetType().Equals(typeof(ToolStripDropDownMenu)))
                        Ddm = (ToolStripDropDownMenu)Ctrl.Owner;

                    if (Ddm != null)
                    {
                        InsertPosition = Ddm.Items.IndexOf(Ctrl);
                    }
                    else
                    {
                        // An anchor that sits in some other kind of owner is not in
                        // Container.Items, so IndexOf gives -1 and the item is appended to
                        // Container.
                        InsertPosition = Container.Items.IndexOf(Ctrl);
                    }
                }
            }

            ToolStripItem Item = null;
            ToolStripItemCollection items = null;
            if (Ddm != null)
            {
                Item = new ToolStripMenuItem(Description, Image);
                items = Ddm.Items;
            }
            else
            {
                Item = new ToolStripButton(Description, Image);
                items = Container.Items;
            }
            Item.Name = Name;
            Item.DisplayStyle = DisplayStyle;
            if (InsertPosition != -1)
            {
                // Moves to the slot just after the anchor. With the anchor at index 2 and
                // SeparatorLeft set, the separator goes to 3 and the item to 4.
                InsertPosition++;

                if (SeparatorLeft)
                {
                    bool SkipSeparator = false;
                    if (InsertPosition > 0 && items[InsertPosition - 1].GetType().Equals(typeof(ToolStripSeparator))) SkipSeparator = true;
                    if (items.Count == 0) SkipSeparator = true;

                    // Looks backwards for an item that is neither a separator nor in HideCommands;
                    // if none exists, a left separator would lead the visible items, so it is
                    // skipped.
                    if (InsertPosition > 0 && HideCommands != null)
                    {
                        bool foundCommand = false;
                        for (int i = (InsertPosition - 1); i >= 0; i--)
                        {
                            if (!HideCommands.Contains(items[i].Name) && !(items[i] is ToolStripSeparator))
                            {
                                foundCommand = true;
                                break;
                            }
                        }
                        if (foundCommand == false) SkipSeparator = true;
                    }

                    if (SkipSeparator == false)
                    {
                        items.Insert(InsertPosition, new ToolStripSeparator());
                        InsertPosition++;
                    }
                }

                items.Insert(InsertPosition, Item);
                InsertPosition++;

                if (SeparatorRight)
                {
                    bool SkipSeparator = false;
                    // Skips the right separator if a separator already follows, or if the new item
                    // is the only entry.
                    if (InsertPosition < items.Count && items[InsertPosition].GetType().Equals(typeof(ToolStripSeparator))) SkipSeparator = true;
                    if (items.Count == 1) SkipSeparator = true;

                    // Forward scan mirroring the left side: with only separators or hidden
                    // commands after the item, no trailing separator is added.
                    if (InsertPosition < items.Count && HideCommands != null)
                    {
                        bool foundCommand = false;
                        for (int i = InsertPosition; i < items.Count; i++)
                        {
                            if (!HideCommands.Contains(items[i].Name) && !(items[i] is ToolStripSeparator))
                            {
                                foundCommand = true;
                                break;
                            }
                        }
                        if (foundCommand == false) SkipSeparator = true;
                    }

                    if (SkipSeparator == false) items.Insert(InsertPosition, new ToolStripSeparator());
                }
            }
            else
            {
                // Appending path: a left separator is added only to a non-empty collection, and
                // the right separator is always appended without consulting HideCommands.
                if (SeparatorLeft)
                {
                    bool SkipSeparator = false;
                    if (InsertPosition > 0 && items[InsertPosition - 1].GetType().Equals(typeof(ToolStripSeparator))) SkipSeparator = true;
                    if (items.Count == 0) SkipSeparator = true;

                    if (SkipSeparator == false) items.Add(new ToolStripSeparator());
                }

                items.Add(Item);

                if (SeparatorRight) items.Add(new ToolStripSeparator());
            }

            return Item;
        }
    }
}
