/*
 * Grid cell rule for a rafter's distance to the next beam. It finds the row's node in its face's
 * rafter list and chooses bounds from the node's position in that list.
 */
using ResourcesCore;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.ValidationRules;
using REX.WoodenConstruction.Main.ConcreteElements;

namespace REX.WoodenConstruction.Main.ExtensionImplementation.Validation
{
    class NextBeamDisplayValidationRule : CellValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo culture, CellValidationContext context)
        {
            if (value is double)
            {
                var row = (RafterPosition)((FrameworkElement)context.Cell.ParentRow).DataContext;
                var current = row.ParentFace.Rafters.Find(row);
                var newValue = (double)value;

                // Last rafter: the upper bound is both of its distances minus half its own width
                // and half the previous rafter's width. For example, with Next 60, Prev 40, width
                // 10 and previous width 8, the range is 5 to 91.
                if (current.Previous != null && current.Next == null)
                {
                    var maximum = current.Value.NextBeamDisplay + current.Value.PrevBeamDisplay - current.Value.WidthDisplay / 2 - current.Previous.Value.WidthDisplay / 2;
                    if (maximum >= newValue && newValue >= current.Value.WidthDisplay / 2)
                        return ValidationResult.ValidResult;
                    else
                        return new ValidationResult(false, CommonStrings.ValueMustBeIncludedIn + " "
                            + maximum.ToString()
                            + " - " + (current.Value.WidthDisplay / 2).ToString());
                }
                else if (current.Previous == null && current.Next != null)
                {
                    var maximum = current.Value.NextBeamDisplay + current.Value.PrevBeamDisplay - current.Value.WidthDisplay / 2 - current.Next.Value.WidthDisplay / 2;
                    if (maximum >= newValue && newValue >= current.Value.WidthDisplay / 2)
                        return ValidationResult.ValidResult;
                    else
                        return new ValidationResult(false, CommonStrings.ValueMustBeIncludedIn + " "
                            + maximum.ToString()
                            + " - " + (current.Value.WidthDisplay / 2).ToString());
                }
                else if (newValue >= current.Value.WidthDisplay / 2 && newValue > 0)
                {
                    return ValidationResult.ValidResult;
                }
                return new ValidationResult(false, string.Format("{0} {1}", CommonStrings.ValueCannotBeLesserThan, current.Value.WidthDisplay / 2));

            }
            // Any value that is not a double, including an empty cell, is rejected with the null
            // message.
            return new ValidationResult(false, CommonStrings.ValueCannotBeNull);

        }
    }
}
