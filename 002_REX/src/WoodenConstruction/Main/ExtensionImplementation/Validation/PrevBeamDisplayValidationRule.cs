/*
 * Grid cell rule for a rafter's distance to the previous beam, checked against the widths of its
 * neighbours in the face's rafter list.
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
    class PrevBeamDisplayValidationRule : CellValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo culture, CellValidationContext context)
        {
            if (value is double)
            {
                var row = (RafterPosition)((FrameworkElement)context.Cell.ParentRow).DataContext;
                var current = row.ParentFace.Rafters.Find(row);
                var newValue = (double)value;
                // The minimum is half this rafter's width plus, when a previous rafter exists,
                // half of that one's width. For example, widths 10 and 8 give a minimum of 9. The
                // value must also be positive.
                double min = row.WidthDisplay / 2;
                if (current.Previous != null)
                {
                    min += current.Previous.Value.WidthDisplay / 2;
                }
                if (newValue < min || newValue <= 0)
                {
                    return new ValidationResult(false, string.Format("{0} {1}", CommonStrings.ValueCannotBeLesserThan, min));
                }
                // Only a middle rafter has an upper bound: the previous rafter's NextBeamDisplay
                // plus the next rafter's PrevBeamDisplay.
                if(current.Previous != null && current.Next != null)
                {
                    if (newValue > current.Previous.Value.NextBeamDisplay + current.Next.Value.PrevBeamDisplay)
                    {
                        return new ValidationResult(false, string.Format("{0} {1}", CommonStrings.ValueCannotBeGreaterThan, current.Previous.Value.NextBeamDisplay + current.Next.Value.PrevBeamDisplay));
                    }
                }
                return ValidationResult.ValidResult;
            }
            return new ValidationResult(false, CommonStrings.ValueCannotBeNull);
        }
    }
}
