/*
 * Builds fixed lists of timber cross-section sizes for a dialog, pairing each label with a width
 * and height in feet. GetItems is the only way to get instances, since the constructor is private.
 * It fills a new list on every call and wraps it read-only, so callers cannot add or remove
 * entries. The metric branch yields 23 sizes and the imperial branch 13, each ordered by width and
 * then height.
 */
using System.Collections.Generic;

namespace REX.WoodenConstruction.Resources.Dialogs
{
    internal class NominalSizeItem
    {
        #region Fields

        private string _displayName;
        private double _width;
        private double _height;

        #endregion Fields

        #region Factory Methods

        /// <summary>
        /// isMetric only chooses which list is built; true gives millimetre labels and false gives
        /// inch labels, but the stored numbers are feet either way.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<NominalSizeItem> GetItems(bool isMetric)
        {
            List<NominalSizeItem> items = new List<NominalSizeItem>();

            // Metres are multiplied by 3.2808399 to get feet, so 25 mm becomes 0.025 * 3.2808399 =
            // 0.0820209975 ft, while the label keeps the millimetre size unchanged.
            if (isMetric)
            {
                //m
                double toM = 3.2808399;

                //25x
                items.Add(new NominalSizeItem("25 x 100 mm", 0.025 * toM, 0.1 * toM));
                items.Add(new NominalSizeItem("25 x 125 mm", 0.025 * toM, 0.125 * toM));
                items.Add(new NominalSizeItem("25 x 150 mm", 0.025 * toM, 0.15 * toM));
                items.Add(new NominalSizeItem("25 x 175 mm", 0.025 * toM, 0.175 * toM));
                items.Add(new NominalSizeItem("25 x 200 mm", 0.025 * toM, 0.2 * toM));

                //50x
                items.Add(new NominalSizeItem("50 x 100 mm", 0.05 * toM, 0.1 * toM));
                items.Add(new NominalSizeItem("50 x 125 mm", 0.05 * toM, 0.125 * toM));
                items.Add(new NominalSizeItem("50 x 150 mm", 0.05 * toM, 0.15 * toM));
                items.Add(new NominalSizeItem("50 x 200 mm", 0.05 * toM, 0.2 * toM));
                items.Add(new NominalSizeItem("50 x 250 mm", 0.05 * toM, 0.25 * toM));

                //75x
                items.Add(new NominalSizeItem("75 x 100 mm", 0.075 * toM, 0.1 * toM));
                items.Add(new NominalSizeItem("75 x 150 mm", 0.075 * toM, 0.15 * toM));
                items.Add(new NominalSizeItem("75 x 200 mm", 0.075 * toM, 0.2 * toM));
                items.Add(new NominalSizeItem("75 x 250 mm", 0.075 * toM, 0.25 * toM));

                //100x
                items.Add(new NominalSizeItem("100 x 100 mm", 0.1 * toM, 0.1 * toM));
                items.Add(new NominalSizeItem("100 x 125 mm", 0.1 * toM, 0.125 * toM));
                items.Add(new NominalSizeItem("100 x 150 mm", 0.1 * toM, 0.15 * toM));
                items.Add(new NominalSizeItem("100 x 200 mm", 0.1 * toM, 0.2 * toM));
                items.Add(new NominalSizeItem("100 x 250 mm", 0.1 * toM, 0.25 * toM));

                //125x
                items.Add(new NominalSizeItem("125 x 125 mm", 0.125 * toM, 0.125 * toM));
                items.Add(new NominalSizeItem("125 x 150 mm", 0.125 * toM, 0.15 * toM));
                items.Add(new NominalSizeItem("125 x 200 mm", 0.125 * toM, 0.2 * toM));
                items.Add(new NominalSizeItem("125 x 250 mm", 0.125 * toM, 0.25 * toM));
            }
            else
            {
                //ft
                double toFt = 0.083333333;

                //1x
                items.Add(new NominalSizeItem("1\" x 2\"", 0.75 * toFt, 1.5 * toFt));
                // Stored sizes here are smaller than the labels, e.g. "1" x 3"" holds 0.75 by 2.5
                // inches; multiplying inches by 0.083333333 turns them into feet, so 2.5 in
                // becomes about 0.2083 ft.
                items.Add(new NominalSizeItem("1\" x 3\"", 0.75 * toFt, 2.5 * toFt));
                items.Add(new NominalSizeItem("1\" x 4\"", 0.75 * toFt, 3.5 * toFt));
                items.Add(new NominalSizeItem("1\" x 5\"", 0.75 * toFt, 4.5 * toFt));
                items.Add(new NominalSizeItem("1\" x 6\"", 0.75 * toFt, 5.5 * toFt));
                items.Add(new NominalSizeItem("1\" x 8\"", 0.75 * toFt, 7.25 * toFt));
                items.Add(new NominalSizeItem("1\" x 10\"", 0.75 * toFt, 9.25 * toFt));
                items.Add(new NominalSizeItem("1\" x 12\"", 0.75 * toFt, 11.25 * toFt));

                //2x
                items.Add(new NominalSizeItem("2\" x 4\"", 1.5 * toFt, 3.5 * toFt));
                // The same rule holds for the 2" group: "2" x 6"" stores 1.5 by 5.5 inches, about
                // 0.125 by 0.4583 ft, and from 8" upward the stored height is 0.75 in under the
                // label rather than 0.5 in.
                items.Add(new NominalSizeItem("2\" x 6\"", 1.5 * toFt, 5.5 * toFt));
                items.Add(new NominalSizeItem("2\" x 8\"", 1.5 * toFt, 7.25 * toFt));
                items.Add(new NominalSizeItem("2\" x 10\"", 1.5 * toFt, 9.25 * toFt));
                items.Add(new NominalSizeItem("2\" x 12\"", 1.5 * toFt, 11.25 * toFt));
            }

            // The read-only wrapper stops callers changing the list's membership, and the private
            // setters keep each item's values fixed after construction.
            return new System.Collections.ObjectModel.ReadOnlyCollection<NominalSizeItem>(items);
        }

        /// <summary>
        /// Only GetItems calls this, and it always passes width and height already converted to
        /// feet.
        /// </summary>
        private NominalSizeItem(string name, double width, double height)
        {
            DisplayName = name;
            InterfaceWidth = width;
            InterfaceHeight = height;
        }

        #endregion Factory Methods

        #region Public Properties

        public string DisplayName
        {
            get { return _displayName; }
            private set { _displayName = value; }
        }

        /// <summary>
        /// In feet; in every built entry it is never larger than InterfaceHeight, matching the
        /// first number of the label.
        /// </summary>
        public double InterfaceWidth
        {
            get { return _width; }
            private set {  _width = value; }
        }

        public double InterfaceHeight
        {
            get { return _height; }
            private set {  _height = value; }
        }

        #endregion Public Properties

        #region Overriden Methods

        /// <summary>
        /// Represent this object as human-readable string.
        /// </summary>
        public override string ToString()
        {
            // Returns only the label, such as "2" x 4"", so the text a user sees matches their
            // choice while the converted sizes stay in the two properties.
            return DisplayName;
        }

        #endregion Overriden Methods
    }
}
