/*
 * Attribute holding a description text, set once by the constructor and read back only through
 * Description.
 */
using System;

namespace REX.WoodenConstruction.Enums {
    public class EnumDescriptionAttribute : System.Attribute {
        private string description;

        public string Description {
            get {
                return this.description;
            }
        }

        /// <summary>
        /// A null text is stored and returned as null.
        /// </summary>
        public EnumDescriptionAttribute(string descriptionText) {
            this.description = descriptionText;
        }
    }
}
