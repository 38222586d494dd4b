using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Data;
using System.Text;

using DataGridView = System.Windows.Forms.DataGridView;
using BindingSource = System.Windows.Forms.BindingSource;
using System.Windows.Controls;
using System.Windows;

namespace CommonControls.ControlsCache
{
    /// <summary>
    /// Simple Cache to store and retrieve the state of the Controls,
    /// Updated in 04/17/2009 to include complex binding structures (though they may not be Cloneable)
    /// </summary>
    public class ControlsStateCache
    {
        #region Keys
        /// <summary>
        /// Key used to retrive or set 'IsEnabled' property on Cache
        /// </summary>
        public static readonly string ISENABLEDKEY = Helper.GetString(3310);

        /// <summary>
        /// Key used to retrive or set 'IsChecked' property on Cache
        /// </summary>
        public static readonly string ISCHECKEDKEY = Helper.GetString(3332);

        /// <summary>
        /// Key used to retrive or set 'SelectedIndex' property on Cache
        /// </summary>
        public static readonly string SELECTEDINDEXKEY = Helper.GetString(3354);

        /// <summary>
        /// Key used to retrive or set 'Text' property on Cache
        /// </summary>
        public static readonly string TEXTBOXTEXTKEY = Helper.GetString(3384);

        /// <summary>
        /// Key used to retrive or set 'IsReadonly' property on Cache
        /// </summary>
        public static readonly string TEXTBOXISREADONLYKEY = Helper.GetString(3410);

        private static readonly string comboBoxContentKey = Helper.GetString(3448);
        private static readonly string dataGridKey = Helper.GetString(3484);
        #endregion

        #region Public Static Methods
        /// <summary>
        /// Adds to Cache.
        /// Updated in 04/17/2009 generic method should handle binding controls now.
        /// </summary>
        /// <param name="cache">The Cache</param>
        /// <param name="elem">The selected control</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddToCache(Dictionary<string, object> cache, FrameworkElement elem)
        {
            // Passing false means this overload never stores IsEnabled. Only the CheckBox,
            // ComboBox and TextBox values are saved.
            CommonControls.ControlsCache.ControlsStateCache.AddToCache(cache, elem, false);
        }

        /// <summary>
        /// Adds to Cache.
        /// Updated in 04/17/2009 generic method should handle binding controls now.
        /// </summary>
        /// <param name="cache">The Cache</param>
        /// <param name="elem">The selected control</param>
        /// <param name="withcommon">should Add common attributes like IsEnabled</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddToCache(Dictionary<string, object> cache, FrameworkElement elem, bool withcommon)
        {
            if (cache != null && elem != null)
            {
                // Every key is the control's Name plus a suffix. Controls that share a Name, or
                // have an empty Name, therefore read and write the same cache entries.
                string ctrlname = elem.Name;
                string isenabledkey = ctrlname + ISENABLEDKEY;
                string ischeckedkey = ctrlname + ISCHECKEDKEY;
                string selectedindexkey = ctrlname + SELECTEDINDEXKEY;
                string txtkey = ctrlname + TEXTBOXTEXTKEY;
                string txtreadonlykey = ctrlname + TEXTBOXISREADONLYKEY;

                if (withcommon)
                {
                    // Dictionary.Add throws ArgumentException on a duplicate key, so the old entry
                    // is removed first. This lets a repeated save overwrite the value instead of
                    // failing.
                    if (cache.ContainsKey(isenabledkey))
                    {
                        cache.Remove(isenabledkey);
                    }
                    cache.Add(isenabledkey, elem.IsEnabled);
                }
                if (elem is CheckBox)
                {
                    if (cache.ContainsKey(ischeckedkey))
                    {
                        cache.Remove(ischeckedkey);
                    }
                    // The value is stored as bool?, so an indeterminate (null) check state is kept
                    // as null.
                    cache.Add(ischeckedkey, (elem as CheckBox).IsChecked);
                }
                if (elem is ComboBox)
                {
                    if (cache.ContainsKey(selectedindexkey))
                    {
                        cache.Remove(selectedindexkey);
                    }
                    cache.Add(selectedindexkey, (elem as ComboBox).SelectedIndex);
                }
                if (elem is TextBox)
                {
                    if (cache.ContainsKey(txtreadonlykey))
                    {
                        cache.Remove(txtreadonlykey);
                    }
                    cache.Add(txtreadonlykey, (elem as TextBox).IsReadOnly);

                    if (cache.ContainsKey(txtkey))
                    {
                        cache.Remove(txtkey);
                    }
                    cache.Add(txtkey, (elem as TextBox).Text);
                }
            }
        }

        /// <summary>
        /// Retrieves from Cache.
        /// Updated in 04/17/2009 generic method should handle binding controls now.
        /// </summary>
        /// <param name="cache">cache to revert too</param>
        /// <param name="elem">The ctrl to act on (by name)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RetrieveFromCache(Dictionary<string, object> cache, FrameworkElement elem)
        {
            if (cache != null && elem != null)
            {
                string ctrlname = elem.Name;
                string isenabledkey = ctrlname + ISENABLEDKEY;
                string ischeckedkey = ctrlname + ISCHECKEDKEY;
                string selectedindexkey = ctrlname + SELECTEDINDEXKEY;
                string txtkey = ctrlname + TEXTBOXTEXTKEY;
                string txtreadonlykey = ctrlname + TEXTBOXISREADONLYKEY;
                  
                // Restoring is driven by which keys exist. A control saved without withcommon
                // keeps its current IsEnabled, because no key was written for it.
                if (cache.ContainsKey(isenabledkey))
                {
                    HandleControlIsEnabled(cache, isenabledkey, elem);
                }
                if (elem is CheckBox && cache.ContainsKey(ischeckedkey))
                {
                    HandleCheckBoxIsChecked(cache, ischeckedkey, (elem as CheckBox));
                }
                if (elem is ComboBox && cache.ContainsKey(selectedindexkey))
                {
                    HandleComboBoxSelectedIndex(cache, selectedindexkey, (elem as ComboBox));
                }
                if (elem is TextBox)
                {
                    if (cache.ContainsKey(txtreadonlykey))
                    {
                        HandleTextBoxIsReadonly(cache, txtreadonlykey, (elem as TextBox));
                    }
                    if (cache.ContainsKey(txtkey))
                    {
                        HandleTextBoxText(cache, txtkey, (elem as TextBox));
                    }
                }
            }
        }


        /// <summary>
        /// To support the Enabled property
        /// </summary>
        /// <param name="cache">The cache to act upon</param>
        /// <param name="key">The key for the item to retrieve</param>
        /// <param name="ctl">The parent control to act upon (By reference)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HandleControlIsEnabled(Dictionary<string, object> cache, string key, FrameworkElement ctl)
        {
            // A missing key or a non-bool value leaves IsEnabled unchanged rather than resetting
            // it.
            if (cache != null && ctl != null && cache.ContainsKey(key) && cache[key] is bool)
            {
                try
                {
                    ctl.IsEnabled = (bool)cache[key];
                }
                catch { }
            }
        }

        /// <summary>
        /// To support the IsChecked property
        /// </summary>
        /// <param name="cache">The cache to act upon</param>
        /// <param name="key">The key for the item to retrieve</param>
        /// <param name="chk">The parent control to act upon (By reference)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HandleCheckBoxIsChecked(Dictionary<string, object> cache, string key, CheckBox chk)
        {
            if (cache != null && chk != null && cache.ContainsKey(key))
            {
                try
                {
                    // The as-cast turns any non-bool value into null, which puts the CheckBox into
                    // its indeterminate state.
                    chk.IsChecked = cache[key] as bool?;
                }
                catch
                {
                    chk.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// To support the SelectIndex property
        /// </summary>
        /// <param name="cache">The cache to act upon</param>
        /// <param name="key">The key for the item to retrieve</param>
        /// <param name="cmb">The parent control to act upon (By reference)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HandleComboBoxSelectedIndex(Dictionary<string, object> cache, string key, ComboBox cmb)
        {
            if (cache != null && cmb != null && cache.ContainsKey(key))
            {
                try
                {
                    // Unboxing only succeeds for a boxed int. Any other stored type throws, and
                    // the catch then clears the selection to -1.
                    cmb.SelectedIndex = (int)cache[key];
                }
                catch
                {
                    cmb.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// To support the Text property
        /// </summary>
        /// <param name="cache">The cache to act upon</param>
        /// <param name="key">The key for the item to retrieve</param>
        /// <param name="txt">The parent control to act upon (By reference)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HandleTextBoxText(Dictionary<string, object> cache, string key, TextBox txt)
        {
            if (cache != null && txt != null && cache.ContainsKey(key))
            {
                try
                {
                    // A stored null casts to a null Text. A non-string value throws and falls back
                    // to an empty string.
                    txt.Text = (string)cache[key];
                }
                catch
                {
                    txt.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// To support the ReadOnly property
        /// </summary>
        /// <param name="cache">The cache to act upon</param>
        /// <param name="key">The key for the item to retrieve</param>
        /// <param name="txt">The parent control to act upon (By reference)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HandleTextBoxIsReadonly(Dictionary<string, object> cache, string key, TextBox txt)
        {
            if (cache != null && txt != null && cache.ContainsKey(key) && cache[key] is bool)
            {
                try
                {
                    txt.IsReadOnly = (bool)cache[key];
                }
                catch { }
            }
        }

        /// <summary>
        /// Dumps the Datagrid to a strongly typed object (Datatable specific only.)
        /// </summary>
        /// <param name="cache">The cache to act upon</param>
        /// <param name="datagrid">The DataGridView</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DumpDataGrid(Dictionary<string, object> cache, DataGridView datagrid)
        {
            CommonControls.ControlsCache.ControlsStateCache.DumpDataGrid(cache, datagrid, false);
        }

        /// <summary>
        /// Dumps the Datagrid to a strongly typed object (Datatable specific only.)
        /// </summary>
        /// <param name="cache">The cache to act upon</param>
        /// <param name="datagrid">The DataGridView</param>
        /// <param name="xmlserialize">Serialize object to string (XML)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DumpDataGrid(Dictionary<string, object> cache, DataGridView datagrid, bool xmlserialize)
        {
            // Nothing is stored or removed when the grid has no DataSource, so any earlier entry
            // for the grid stays in place.
            if (datagrid != null && datagrid.DataSource != null)
            {
                string ctrlname = datagrid.Name;
                string dtkey = ctrlname + dataGridKey;
                // The old entry is removed before the type is checked. If the unsupported-type
                // exception below is thrown, the grid's previous cached value is gone.
                if (cache.ContainsKey(dtkey))
                {
                    cache.Remove(dtkey);
                }

                //ORDER along according to .Net Design guidelines, is important.
                if (xmlserialize)
                {
                    Object intsrc = datagrid.DataSource;
                    // Only one level of BindingSource is unwrapped. A BindingSource bound to
                    // another BindingSource is not treated as a DataTable.
                    if (intsrc is BindingSource)
                    {
                        intsrc = (intsrc as BindingSource).DataSource;
                    }

                    if (intsrc is DataTable)
                    {
                        DataTable dt = intsrc as DataTable;
                        StringBuilder sb = new StringBuilder();
                        System.IO.StringWriter sr = new System.IO.StringWriter(sb);
                        // DataTable.WriteXml throws when TableName is empty. A nameless table is
                        // given the cache key as its name, and this renames the live table as
                        // well.
                        if (dt.TableName.Length == 0)
                        {
                            dt.TableName = dtkey;
                        }
                        // WriteSchema embeds column names and types, so GetDataGrid can rebuild
                        // the table through ReadXml without a predefined schema.
                        dt.WriteXml(sr, System.Data.XmlWriteMode.WriteSchema);
                        sr.Flush();
                        sr.Close();
                        // The value is stored as a string, and GetDataGrid uses exactly that type
                        // to choose the XML restore path.
                        cache.Add(dtkey, sb.ToString());
                        sr = null;
                        sb = null;
                        return;
                    }
                    else
                    {
                        throw new Exception(Helper.GetString(3236) + datagrid.DataSource.GetType().ToString() + Helper.GetString(3274));
                    }
                }
                else
                {
                    //so the Datatable is supported... 
                    //but other objects may be as well
                    //but if we are dealing with BINDING systems this isn't the case, tests should catch this; so this is ok...
                    object fval = null;
                    // Without XML, the cache holds a reference to the live source rather than a
                    // copy. Later edits to the grid's table are therefore visible through the
                    // cache entry.
                    if (datagrid.DataSource is BindingSource)
                    {
                        if ((datagrid.DataSource as BindingSource).DataSource is DataTable)
                        {
                            // A BindingSource whose inner source is not a DataTable leaves fval
                            // null. A null value is stored, and GetDataGrid ignores it.
                            fval = (datagrid.DataSource as BindingSource).DataSource as DataTable;
                        }
                    } 
                    else if (datagrid.DataSource is DataTable)
                    {
                        fval = datagrid.DataSource as DataTable;
                    }
                    else
                    {
                        // Any other source object is stored as it is, so DataSource types other
                        // than DataTable are cached too.
                        fval = datagrid.DataSource;
                    }
                    cache.Add(dtkey, fval);
                }
            }
        }

        /// <summary>
        /// Gets a DataGrid from cache, puts it in the srcDataGrid
        /// </summary> 
        /// <param name="cache">The cache to act upon</param>
        /// <param name="datagrid">The DataGridView</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetDataGrid(Dictionary<string, object> cache, DataGridView datagrid)
        {
            if (cache != null && datagrid != null)
            {
                string ctrlname = datagrid.Name;
                string dtkey = ctrlname + dataGridKey;
                if (cache.ContainsKey(dtkey))
                {
                    //retrieving a Datatable?
                    object srcDataTable = cache[dtkey];
                    if (srcDataTable != null)
                    {
                        // A string entry can only come from the xmlserialize path, so it is parsed
                        // as a DataTable with an inline schema.
                        if (srcDataTable is string)
                        {
                            try
                            {
                                DataTable dtret = new DataTable();
                                System.IO.StringReader reader = new System.IO.StringReader(srcDataTable.ToString());
                                System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
                                // Prohibiting DTDs and clearing the resolver stop ReadXml from
                                // processing document type definitions or fetching external
                                // resources named in the cached text.
                                settings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                                settings.XmlResolver = null;
                                System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(reader, settings);
                                dtret.ReadXml(xmlReader);
                                // This mirrors the naming rule in DumpDataGrid. A table that comes
                                // back without a name gets the cache key.
                                if (dtret.TableName.Length == 0)
                                {
                                    dtret.TableName = dtkey;
                                }
                                datagrid.DataSource = dtret;
                            }
                            catch
                            {
                                // A bare throw keeps the original stack trace for the caller that
                                // displays the error.
                                throw; //I would like the listener of flow to Display an error if this is the case
                            }
                        }
                        else
                        {
                            // A non-string entry is wrapped in a new BindingSource, so the grid
                            // ends up bound through a BindingSource even if the cached object was
                            // a plain DataTable.
                            BindingSource bs = new BindingSource();
                            bs.DataSource = srcDataTable;

                            // Events are suspended on the outgoing BindingSource so it raises no
                            // list-change notifications while the grid switches sources.
                            if (datagrid.DataSource is BindingSource)
                            {
                                (datagrid.DataSource as BindingSource).RaiseListChangedEvents = false;
                                (datagrid.DataSource as BindingSource).SuspendBinding();
                            }
                            datagrid.DataSource = bs;
                            // After the assignment, DataSource is always the new BindingSource.
                            // This block therefore resumes the new source, not the one suspended
                            // above.
                            if (datagrid.DataSource is BindingSource)
                            {
                                (datagrid.DataSource as BindingSource).RaiseListChangedEvents = true;
                                (datagrid.DataSource as BindingSource).ResumeBinding();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dumps the Combobox to a cache
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cache">The cache to act upon</param>
        /// <param name="cmb">The ComboBox</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DumpComboBoxContent<T>(Dictionary<string, object> cache, ComboBox cmb)
        {
            if (cache != null && cmb != null)
            {
                string ctrlname = cmb.Name;
                // The combo content key is separate from the SelectedIndex key used by AddToCache,
                // so both kinds of entry can exist for one ComboBox.
                string cmbkey = ctrlname + comboBoxContentKey;
                if (cache.ContainsKey(cmbkey))
                {
                    cache.Remove(cmbkey);
                }

                ControlsStateCache.ComboPersistance<T> cp = new ComboPersistance<T>();

                // The foreach casts each item to T, so any item of another type throws
                // InvalidCastException, and nothing is cached for the combo.
                foreach (T cmbitem in cmb.Items)
                {
                    cp.Items.Add(cmbitem);
                }

                // The index is saved after the items so it refers to this item list. A value of -1
                // means no selection.
                cp.SelectedElement = cmb.SelectedIndex;

                cache.Add(cmbkey, cp);
            }
        }

        /// <summary>
        /// Gets a ComboBox item(S) from a cache.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cache">The cache to act upon</param>
        /// <param name="cmb">The ComboBox</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetComboBoxContent<T>(Dictionary<string, object> cache, ComboBox cmb)
        {
            if (cache != null && cmb != null)
            {
                string ctrlname = cmb.Name;
                string cmbkey = ctrlname + comboBoxContentKey;
                // The entry must be a ComboPersistance of the same T. A value saved with a
                // different type argument is silently ignored, and the ComboBox is left untouched.
                if (cache.ContainsKey(cmbkey) && cache[cmbkey] is ControlsStateCache.ComboPersistance<T>)
                {
                    ControlsStateCache.ComboPersistance<T> cp = cache[cmbkey] as ControlsStateCache.ComboPersistance<T>;

                    if (cp != null)
                    {
                        // Clearing first makes the restore replace the items instead of appending
                        // them. This only works when the ComboBox is not bound through
                        // ItemsSource.
                        cmb.Items.Clear();
                        foreach (T cmbItem in cp.Items)
                        {
                            cmb.Items.Add(cmbItem);
                        }

                        // The index is set only after the items are re-added, so it points into
                        // the restored list.
                        cmb.SelectedIndex = cp.SelectedElement;
                    }
                }
            }
        }
        #endregion
 
        #region Nested Type(s).
        /// <summary>
        /// So far because of lacking of time this is the only implementation
        /// that we use to save Combobox state
        /// </summary>
        [Serializable]
        public class ComboPersistance<T>
        {
            private List<T> cmbitems = new List<T>();
            private int selectedElement;

            /// <summary>
            /// Gets reference to T items.
            /// </summary>
            public List<T> Items
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return this.cmbitems; }
            }

            /// <summary>
            /// Gets or sets SelectedIndex
            /// </summary>
            public int SelectedElement
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return this.selectedElement; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set { this.selectedElement = value; }
            }
        }
        #endregion
    }
}
