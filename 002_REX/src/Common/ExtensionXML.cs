/*
 * Holds the settings read for an extension: its identity and version text, a support flag, a
 * control mode, parameter and read-status flags, and free text for options, languages,
 * architecture and operating system. CheckOption and CheckLanguage answer membership questions by
 * case-insensitive substring search in the Options and Languages text. The two small classes at
 * the end carry only Valid and Supported flags.
 */
using System;

using REX.Common;



using System.Windows;

using System.Windows.Forms;

using Autodesk.REX.Common;
using Autodesk.REX.Controls;



namespace REX.Common
{
    class REXExtensionXML : REXXMLHelper
    {

    }
    public class REXExtensionSettingsContext
    {
        public class REXReadStatus
        {
            public bool ControlMode = false;
            public bool Parameters = false;
        }

        /// <summary>
        /// Numbering starts at 1, so Subscription is 2; CheckOption searches for the member name as
        /// text, never for the number.
        /// </summary>
        public enum OptionList
        {
            None = 1,

            Subscription
        }

        public string Name;
        public string SubName;
        public string MinVersion;
        public bool Supported = false;
        public REXControlMode ControlMode;
        public bool Parameters = false;
        public string Options = "";
        public string Languages = "";
        public string Architecture = "";
        public string OperatingSystem = "";
        public REXReadStatus ReadStatus = new REXReadStatus();

        public bool CheckOption(OptionList Option)
        {
            if (this.Options == null || this.Options == "") return false;
            // Substring match, not token match: Options "Subscription;Trial" lowers to
            // "subscription;trial", where "subscription" is found at index 0, so the result is
            // true.
            if (this.Options.ToLower().IndexOf(Option.ToString().ToLower()) >= 0) return true;
            return false;
        }

        public bool CheckLanguage(string Language)
        {
            if (this.Languages == null || this.Languages == "") return false;
            // A null Language throws at Language.ToString(). An empty Language matches any
            // non-empty Languages, because IndexOf("") returns 0.
            if (this.Languages.ToLower().IndexOf(Language.ToString().ToLower()) >= 0) return true;
            return false;
        }

    }

    public class REXExtensionSettingsLanguages
    {
        public bool Valid = false;
        public bool Supported = true;
    }

    public class REXExtensionSettingsUserInterface
    {
        public bool Valid = false;
        public bool Supported = true;
    }
}
