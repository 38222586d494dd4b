/*
 * Stores the data of several extensions in one host element. Each extension's saved strings are
 * appended to a character buffer kept in up to MAX_VALUE_BUFFERS value slots, and an extensions
 * list records each extension's start offset, size and host id in that buffer. Saving runs
 * SaveToHost, then SaveToElement, SaveToBuffer (the OnSaveToString hook), SetBuffer and
 * SetExtensions. Loading runs LoadFromHost, then LoadFromElement, GetBuffer and LoadFromBuffer,
 * which calls OnLoadFromString or OnCheckExtensionModuleData. Elements without the Extensions
 * parameter, or whose Extension value equals ExtensionName, use the base class storage instead.
 * Reads are often tried again between UseParameters(true) and UseParameters(), and
 * RemoveCompatible links such a load to the next save.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace REX.Common.Parameters
{
    public class REXParametersControl2<TApplication,TElement> : REXParametersControl<TApplication,TElement>
    {
        /// <summary>
        /// Chunk size used when the buffer is cut into strings; one below Int32.MaxValue.
        /// </summary>
        private const int MAX_BUFFER_LENGTH = 2147483646;
        /// <summary>
        /// Number of value slots GetBuffer reads and SetBuffer writes; SetBuffer writes only when
        /// the chunk count is below it.
        /// </summary>
        private const int MAX_VALUE_BUFFERS = 10;
        /// <summary>
        /// SaveToBuffer takes the hook's strings only when there are fewer than this, and
        /// RemoveFromHost clears this many data slots.
        /// </summary>
        private const int MAX_DATA_BUFFERS = 5;
        /// <summary>
        /// Written after a dot into the Parameters value; LoadFromElement reads the number back
        /// into VersionLoaded.
        /// </summary>
        private const int DATA_VERSION = 5;

        /// <summary>
        /// Set by LoadFromHost when data was found only under UseParameters(true), so the next
        /// SaveToHost also removes it there; reset at the start of each LoadFromHost.
        /// </summary>
        private bool RemoveCompatible = false;

        /// <summary>
        /// Called in place of OnLoadFromString when a header-only load is asked for; by default it
        /// accepts.
        /// </summary>
        public virtual bool OnCheckExtensionModuleData(ref string[] Strings, REXSystem.DataOperationType OperationType, REXExtensionData.DataMode DataModeSet)
        {
            return true;
        }
        /// <summary>
        /// Subclasses parse the strings stored for this extension; the default accepts and loads
        /// nothing.
        /// </summary>
        public virtual bool OnLoadFromString(ref string[] Strings, REXSystem.DataOperationType OperationType, REXExtensionData.DataMode DataModeSet)
        {
            return true;
        }
        /// <summary>
        /// Subclasses replace Strings with their data. The array passed in has one null element, so
        /// by default nothing is appended.
        /// </summary>
        public virtual bool OnSaveToString(ref string[] Strings, REXSystem.DataOperationType OperationType, REXExtensionData.DataMode DataModeSet)
        {
            return true;
        }

        /// <summary>
        /// The project element uses the same buffer layout in ModeProject; nothing happens unless
        /// Valid() passes.
        /// </summary>
        public virtual bool SaveToProject(REXSystem.DataOperationType OperationType)
        {
            if (!this.Valid()) return false;
            return SaveToElement(GetProjectElement(), OperationType, REXExtensionData.DataMode.ModeProject);
        }
        public virtual bool LoadFromProject(REXSystem.DataOperationType OperationType)
        {
            if (!this.Valid()) return false;
            return LoadFromElement(GetProjectElement(), OperationType, REXExtensionData.DataMode.ModeProject);
        }
        public virtual bool RemoveFromProject(REXSystem.DataOperationType OperationType)
        {
            if (!this.Valid()) return false;
            return RemoveFromElement(GetProjectElement());
        }

        /// <summary>
        /// Saves the data as well as the id, version and extensions list.
        /// </summary>
        public override bool SaveToHost(TElement Element, REXSystem.DataOperationType OperationType)
        {
            return SaveToHost(Element, OperationType, true);
        }
        public override bool SaveToHost(TElement Element, REXSystem.DataOperationType OperationType, bool SaveData)
        {
            if (Element == null) return false;

            // Without an Extensions parameter the element can't hold the shared buffer, so the
            // base storage is used.
            if (!ValidParameter(Element, REXParameter.ParameterType.Extensions)) return base.SaveToHost(Element, OperationType, SaveData);

            UseParameters(true);
            // An Extension value equal to ExtensionName sends LoadFromHost to the base class, so
            // it is cleared here before the data goes into the extensions list.
            string Value = GetValue(Element, REXParameter.ParameterType.Extension);
            if (Value == this.ExtensionName)
            {
                Value = "";
                SetValue(Element, REXParameter.ParameterType.Extension, ref Value);
            }
            UseParameters();

            // With SaveData false only the id, version and extensions list are refreshed.
            bool SavedToCurrent = SaveToElement(Element, OperationType, REXExtensionData.DataMode.ModeObject, SaveData);

            // After a load that found the data only under UseParameters(true), that copy is
            // removed once the save succeeds.
            if (SavedToCurrent && RemoveCompatible)
            {
                UseParameters(true);
                RemoveFromElement(Element);
                UseParameters();
            }

            return SavedToCurrent;
        }


        public override bool LoadFromHost(TElement Element, REXSystem.DataOperationType OperationType)
        {
            return LoadFromHost(Element, OperationType, false);
        }
        public override bool LoadFromHost(TElement Element, REXSystem.DataOperationType OperationType, bool Header)
        {
            // Reset before any early return, so the flag always reflects only the latest load.
            RemoveCompatible = false;

            if (Element == null) return false;

            if (!ValidParameter(Element, REXParameter.ParameterType.Extensions)) return base.LoadFromHost(Element, OperationType, Header);

            UseParameters(true);
            string Value = GetValue(Element, REXParameter.ParameterType.Extension);
            // The element still carries the base-class format, so it is loaded by the base class
            // with DataOperationType.Data, whatever OperationType was.
            if (Value == this.ExtensionName)
            {
                bool _Result = base.LoadFromHost(Element, REXSystem.DataOperationType.Data, Header);
                UseParameters();
                return _Result;
            }
            UseParameters();


            // The current mode is tried first, and a success there leaves RemoveCompatible false.
            bool Result = LoadFromElement(Element, OperationType, REXExtensionData.DataMode.ModeObject, Header); if (Result) return true;

            try
            {
                UseParameters(true);

                // A success on this second try marks the data for removal from this mode on the
                // next save.
                Result = LoadFromElement(Element, OperationType, REXExtensionData.DataMode.ModeObject, Header); if (Result) RemoveCompatible = true;

            }
            catch (Exception ex) { UseParameters(); throw ex; }
            UseParameters();

            return Result;
        }

        /// <summary>
        /// Returns false when the element has no Extensions parameter. Base-format data is blanked
        /// in place; otherwise this extension's entry is removed from the list, retried under
        /// UseParameters(true) if the first attempt fails.
        /// </summary>
        public virtual bool RemoveFromHost(TElement Element)
        {
            if (Element == null) return false;

            if (!ValidParameter(Element, REXParameter.ParameterType.Extensions)) return false;

            bool Result = true;

            UseParameters(true);
            string Value = GetValue(Element, REXParameter.ParameterType.Extension);
            if (Value == this.ExtensionName)
            {
                Value = "";
                SetValue(Element, REXParameter.ParameterType.Extension, ref Value);
                SetValue(Element, REXParameter.ParameterType.Id, ref Value);
                // Clears data slots 0 to MAX_DATA_BUFFERS - 1.
                for (int i = 0; i < MAX_DATA_BUFFERS; i++) SetValueData(Element, ref Value, i);
            }
            else
            {
                UseParameters();
                Result = RemoveFromElement(Element);
                if (!Result)
                {
                    UseParameters(true);

                    Result = RemoveFromElement(Element);
                }
            }
            UseParameters();

            return Result;
        }

        /// <summary>
        /// Stores HostElement's element id as this extension's Id in the extensions list, adding an
        /// entry with no data slice when there is none.
        /// </summary>
        public override bool SetHostId(TElement HostElement, TElement Element)
        {
            if (HostElement == null || Element == null) return false;

            string Value = GetValue(Element, REXParameter.ParameterType.Extension);
            if (Value == this.ExtensionName) return base.SetHostId(HostElement, Element);

            if (!ValidParameter(Element, REXParameter.ParameterType.Extensions)) return base.SetHostId(HostElement, Element);

            List<REXExtensionModule> ex = GetExtensions(Element);
            REXExtensionModule ExtensionModule = null;
            for (int i = 0; i < ex.Count; i++)
            {
                if (ex[i].Name == this.ExtensionName)
                {
                    ExtensionModule = ex[i];
                    break;
                }
            }
            if (ExtensionModule == null)
            {
                ExtensionModule = new REXExtensionModule();
                ExtensionModule.Name = this.ExtensionName;
                ExtensionModule.Size = -1;
                ExtensionModule.Start = -1;

                ex.Add(ExtensionModule);
            }

            ExtensionModule.Id = GetElementId(HostElement);

            return SetExtensions(Element, ref ex);
        }

        /// <summary>
        /// Without an Extensions parameter, a base host id other than -1 wins; otherwise the Id
        /// from this extension's entry is used, or -1 when there is no entry.
        /// </summary>
        public override int GetHostId(TElement Element)
        {
            if (Element == null) return -1;

            if (!ValidParameter(Element, REXParameter.ParameterType.Extensions))
            {
                int _ReferTo = base.GetHostId(Element);
                if (_ReferTo != -1) return _ReferTo;
            }

            REXExtensionModule ExtensionModule = GetExtensionModule(Element, this.ExtensionName);
            if (ExtensionModule != null) return ExtensionModule.Id;

            return -1;
        }


        /// <summary>
        /// A None state in the current mode is checked again under UseParameters(true), and the
        /// call always ends back in UseParameters().
        /// </summary>
        public override REXParameter.ParameterState State(TElement Element)
        {
            UseParameters();
            REXParameter.ParameterState _State = base.State(Element);
            if (_State == REXParameter.ParameterState.None)
            {
                UseParameters(true);
                _State = base.State(Element);
                UseParameters();
            }
            return _State;
        }

        /// <summary>
        /// Joins the value slots in order and stops at the first null or empty slot, so data after
        /// a gap is never read. The result is never null.
        /// </summary>
        private void GetBuffer(TElement Element, ref List<char> Buffer)
        {
            Buffer = new List<char>();
            for (int i = 0; i < MAX_VALUE_BUFFERS; i++)
            {
                string Value = GetValueBuffer(Element, i);
                if (Value == null || Value == "") break;

                Buffer.AddRange(Value.ToCharArray());
            }
        }

        /// <summary>
        /// Cuts the buffer into chunks and writes every slot, filling unused ones with "", so
        /// leftover chunks from a longer earlier buffer are cleared. An empty buffer gives one
        /// empty chunk.
        /// </summary>
        private bool SetBuffer(TElement Element, ref List<char> Buffer)
        {
            bool Result = true;

            char[] Chars = Buffer.ToArray();
            List<string> Parts = new List<string>();
            if (Chars.Length > MAX_BUFFER_LENGTH)
            {
                int Start = 0;
                // A buffer of MAX_BUFFER_LENGTH + 5 chars gives two parts: MAX_BUFFER_LENGTH
                // chars, then 5 chars.
                for (; Start + MAX_BUFFER_LENGTH < Chars.Length; Start += MAX_BUFFER_LENGTH)
                    Parts.Add(new string(Chars, Start, MAX_BUFFER_LENGTH));
                if (Start < Chars.Length) Parts.Add(new string(Chars, Start, Chars.Length - Start));
            }
            else
            {
                Parts.Add(new string(Chars));
            }

            if (Parts.Count > 0 && Parts.Count < MAX_VALUE_BUFFERS)
            {
                for (int i = 0; i < MAX_VALUE_BUFFERS; i++)
                {
                    string Value = "";
                    if (i < Parts.Count) Value = Parts[i];
                    SetValueBuffer(Element, ref Value, i);
                    // Reads each slot back and fails on the first value the host did not keep.
                    if (GetValueBuffer(Element, i) != Value)
                    {
                        Result = false;
                        break;
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Appends the hook's strings in order and stops at the first null or empty one. The
        /// strings are joined with no separator, so the loader gets the slice back as one string
        /// unless it exceeds MAX_BUFFER_LENGTH. The method always returns true.
        /// </summary>
        private bool SaveToBuffer(ref List<char> Buffer, REXSystem.DataOperationType Operation, REXExtensionData.DataMode DataModeSet)
        {
            string[] Strings = new string[1];
            bool Saved = OnSaveToString(ref Strings, Operation, DataModeSet);
            if (Saved && Strings.Length > 0 && Strings.Length < MAX_DATA_BUFFERS)
            {
                for (int i = 0; i < MAX_DATA_BUFFERS; i++)
                {
                    string Value = "";
                    if (i < Strings.Length) Value = Strings[i];
                    if (string.IsNullOrEmpty(Value)) break;

                    Buffer.AddRange(Value.ToCharArray());
                }
            }
            return true;
        }

        private bool LoadFromBuffer(ref List<char> Buffer, REXSystem.DataOperationType Operation, REXExtensionData.DataMode DataModeSet)
        {
            return LoadFromBuffer(ref Buffer, Operation, DataModeSet, false);
        }
        /// <summary>
        /// Header true asks OnCheckExtensionModuleData instead of OnLoadFromString to handle the
        /// same strings.
        /// </summary>
        private bool LoadFromBuffer(ref List<char> Buffer, REXSystem.DataOperationType Operation, REXExtensionData.DataMode DataModeSet, bool Header)
        {
            char[] Chars = Buffer.ToArray();
            List<string> Parts = new List<string>();
            if (Chars.Length > MAX_BUFFER_LENGTH)
            {
                int Start = 0;
                for (; Start + MAX_BUFFER_LENGTH < Chars.Length; Start += MAX_BUFFER_LENGTH)
                    Parts.Add(new string(Chars, Start, MAX_BUFFER_LENGTH));
                if (Start < Chars.Length) Parts.Add(new string(Chars, Start, Chars.Length - Start));
            }
            else
            {
                Parts.Add(new string(Chars));
            }

            string[] Strings = Parts.ToArray();
            if (Header) return OnCheckExtensionModuleData(ref Strings, Operation, DataModeSet);
            return OnLoadFromString(ref Strings, Operation, DataModeSet);
        }

        /// <summary>
        /// Cuts this extension's slice out of the buffer and moves later slices left by its size.
        /// For example, with A at 0 size 10, B at 10 size 4 and C at 14 size 6, removing B moves C
        /// to start 10. Returns false when this extension has no entry.
        /// </summary>
        protected bool RemoveFromElement(TElement Element)
        {
            if (Element == null) return false;

            List<REXExtensionModule> ex = GetExtensions(Element);
            REXExtensionModule ExtensionModule = null;
            for (int i = 0; i < ex.Count; i++)
            {
                if (ex[i].Name == this.ExtensionName)
                {
                    ExtensionModule = ex[i];
                    break;
                }
            }
            if (ExtensionModule == null) return false;

            List<char> Buffer = null;
            GetBuffer(Element, ref Buffer);
            if (Buffer == null) return false;

            if (ExtensionModule.Start != -1)
            {
                Buffer.RemoveRange(ExtensionModule.Start, ExtensionModule.Size);
                for (int i = 0; i < ex.Count; i++)
                {
                    if (!ExtensionModule.Equals(ex[i]) && ex[i].Start > ExtensionModule.Start)
                        ex[i].Start -= ExtensionModule.Size;
                }
                ExtensionModule.Start = -1;
                ExtensionModule.Size = -1;
            }
            ex.Remove(ExtensionModule);

            if (!SetBuffer(Element, ref Buffer)) return false;

            // The Id value is refreshed to the element's own id after every change.
            string Id = GetElementId(Element).ToString();
            SetValue(Element, REXParameter.ParameterType.Id, ref Id);

            return SetExtensions(Element, ref ex);
        }

        protected bool SaveToElement(TElement Element, REXSystem.DataOperationType Operation, REXExtensionData.DataMode DataModeSet)
        {
            return SaveToElement(Element, Operation, DataModeSet, true);
        }
        /// <summary>
        /// Finds this extension's entry or adds one. With SaveData it cuts out the old slice as
        /// RemoveFromElement does and appends the new data at the end. For example, with a 20-char
        /// buffer and this slice at 5 size 8, the cut leaves 12 chars, so Start becomes 12. Saving
        /// 9 chars then gives Size 9 and a buffer of 21.
        /// </summary>
        protected bool SaveToElement(TElement Element, REXSystem.DataOperationType Operation, REXExtensionData.DataMode DataModeSet, bool SaveData)
        {
            if (Element == null) return false;

            List<REXExtensionModule> ex = GetExtensions(Element);
            REXExtensionModule ExtensionModule = null;
            for (int i = 0; i < ex.Count; i++)
            {
                if (ex[i].Name == this.ExtensionName)
                {
                    ExtensionModule = ex[i];
                    break;
                }
            }
            if (ExtensionModule == null)
            {
                ExtensionModule = new REXExtensionModule();
                ExtensionModule.Name = this.ExtensionName;
                ExtensionModule.Size = -1;
                ExtensionModule.Start = -1;

                ex.Add(ExtensionModule);
            }

            if (SaveData)
            {
                List<char> Buffer = null;
                GetBuffer(Element, ref Buffer);
                if (Buffer == null) return false;

                if (ExtensionModule.Start != -1)
                {
                    Buffer.RemoveRange(ExtensionModule.Start, ExtensionModule.Size);
                    for (int i = 0; i < ex.Count; i++)
                    {
                        if (!ExtensionModule.Equals(ex[i]) && ex[i].Start > ExtensionModule.Start)
                            ex[i].Start -= ExtensionModule.Size;
                    }
                    ExtensionModule.Start = -1;
                    ExtensionModule.Size = -1;
                }

                // New data always goes at the end of the buffer, so other extensions' offsets stay
                // valid.
                if (ExtensionModule.Start == -1) ExtensionModule.Start = Buffer.Count;

                if (!SaveToBuffer(ref Buffer, Operation, DataModeSet)) return false;

                // Size is the growth of the buffer caused by SaveToBuffer.
                if (ExtensionModule.Size == -1) ExtensionModule.Size = Buffer.Count - ExtensionModule.Start;

                if (!SetBuffer(Element, ref Buffer)) return false;
            }

            string Id = GetElementId(Element).ToString();
            SetValue(Element, REXParameter.ParameterType.Id, ref Id);

            // LoadFromElement reads the text after the first dot as the data version.
            string Version = REXConst.ENG_DedicatedVersionName + "." + DATA_VERSION.ToString();
            SetValue(Element, REXParameter.ParameterType.Parameters, ref Version);

            return SetExtensions(Element, ref ex);
        }

        protected bool LoadFromElement(TElement Element, REXSystem.DataOperationType Operation, REXExtensionData.DataMode DataModeSet)
        {
            return LoadFromElement(Element, Operation, DataModeSet, false);
        }
        /// <summary>
        /// Fails unless the base state is Ok or Copied. An element with no entry for this extension
        /// counts as loaded, with nothing passed to the hook. An entry with Start -1, such as one
        /// added only by SetHostId or by a save without data, returns false.
        /// </summary>
        protected bool LoadFromElement(TElement Element, REXSystem.DataOperationType Operation, REXExtensionData.DataMode DataModeSet, bool Header)
        {
            if (Element == null) return false;

            REXParameter.ParameterState _State = base.State(Element);
            if (_State != REXParameter.ParameterState.Ok && _State != REXParameter.ParameterState.Copied) return false;

            REXExtensionModule ExtensionModule = GetExtensionModule(Element, this.ExtensionName);
            if (ExtensionModule == null) return true;

            string Version = GetValue(Element, REXParameter.ParameterType.Parameters);
            if (Version != null && Version != "")
            {
                string[] VersionParts = Version.Split(new char[] { '.' });
                // int.TryParse sets VersionLoaded to 0 when the second part is not a number.
                if (VersionParts != null && VersionParts.Length > 1)
                    int.TryParse(VersionParts[1], out VersionLoaded);
            }

            List<char> Buffer = null;
            GetBuffer(Element, ref Buffer);
            if (Buffer == null) return false;

            List<char> ModuleBuffer = null;
            // GetRange throws if Start plus Size runs past the end of the buffer read from the
            // slots.
            if (ExtensionModule.Start != -1) ModuleBuffer = Buffer.GetRange(ExtensionModule.Start, ExtensionModule.Size);
            if (ModuleBuffer == null) return false;

            return LoadFromBuffer(ref ModuleBuffer, Operation, DataModeSet, Header);
        }
    }
}
