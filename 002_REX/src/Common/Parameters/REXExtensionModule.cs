/*
 * Describes one extension's slice of a shared character buffer (start offset, size and id) and
 * converts a list of such entries to and from a single string. Within an entry the fields are
 * joined by TAG_DATA, and entries are joined by TAG_MODULE. GetExtensions parses that layout and
 * BuildExtensions writes it back, while -1 marks a field as unset.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace REX.Common.Parameters
{
    public class REXExtensionModule
    {
        public const string TAG_MODULE = "<module>";
        public const string TAG_DATA = "<data>";

        public string Name;
        public Int32 Size;
        public Int32 Start;
        public Int32 Id;

        /// <summary>
        /// Parses the whole string on every call and returns the first entry whose name matches
        /// exactly, or null when none does.
        /// </summary>
        protected REXExtensionModule GetExtensionModule(string Extensions, string Name)
        {
            List<REXExtensionModule> _Ext = REXExtensionModule.GetExtensions(Extensions);
            for (int i = 0; i < _Ext.Count; i++)
                if(_Ext[i].Name == Name) return _Ext[i];
            return null;
        }
        public static List<REXExtensionModule> GetExtensions(string Extensions)
        {
            List<REXExtensionModule> _Ext = new List<REXExtensionModule>();

            // A null or empty string yields an empty list. For example,
            // "A<data>0<data>12<data>7<module>B<data>12<data>5<data>-1" gives A (start 0, size 12,
            // id 7) and B (start 12, size 5, id -1).
            if(Extensions != null && Extensions != "")
            {
                String[] _Separator = {TAG_MODULE};
                String[] _Modules = Extensions.Split(_Separator, StringSplitOptions.None);
                foreach(String _Module in _Modules)
                {
                    REXExtensionModule _Extension = new REXExtensionModule();

                    _Separator = new string[1] { TAG_DATA };
                    String[] _Props = _Module.Split(_Separator, StringSplitOptions.None);
                    
                    _Extension.Name = _Props[0];
                    // Each module needs four TAG_DATA parts; fewer throws
                    // IndexOutOfRangeException, and non-numeric text throws FormatException.
                    _Extension.Start = Convert.ToInt32(_Props[1]);
                    _Extension.Size = Convert.ToInt32(_Props[2]);
                    _Extension.Id = Convert.ToInt32(_Props[3]);
                    _Ext.Add(_Extension);
                }
            }

            return _Ext;
        }
        public static String BuildExtensions(ref List<REXExtensionModule> Extensions)
        {
            string _Extensions = "";

            foreach (REXExtensionModule _Module in Extensions)
            {
                _Extensions += _Module.Name + TAG_DATA;
                _Extensions += _Module.Start.ToString() + TAG_DATA;
                _Extensions += _Module.Size.ToString() + TAG_DATA;
                _Extensions += _Module.Id.ToString();
                // Equals is not overridden in this class, so this compares references and puts a
                // separator after every entry but the last instance.
                if(!_Module.Equals(Extensions[Extensions.Count-1])) _Extensions += TAG_MODULE; 
            }

            return _Extensions;
        }
        /// <summary>
        /// -1 means the entry has no data slice or host id yet.
        /// </summary>
        public REXExtensionModule()
        {
            Size = -1;
            Start = -1;
            Id = -1;
        }
    };
}
