/*
 * Turns a count into WPF visibility. A positive count gives Hidden, which keeps the element's
 * layout space, and zero or a negative count gives Visible; ConvertBack returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace REX.WoodenConstruction.Resources.Dialogs.Converters
{
    /// <summary>
    /// Класс-конвертор, определяющий видимость галочки выбора типа прогона
    /// в зависимости от размера коллекции определенных контуров.
    /// </summary>
    [ValueConversion(typeof(int), typeof(Visibility))]
    public class SelectedHVTypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // System.Convert.ToInt32 turns null into 0, so a null value shows the element; for
            // example, 3 hides it.
            int loopCount = System.Convert.ToInt32(value);
            if (loopCount > 0)
            {
                return Visibility.Hidden;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
