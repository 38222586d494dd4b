// Stand-in for the WPF data grid's controls library (Xceed.Wpf.Controls): a text box for numbers.
using System.Windows.Controls;

namespace Xceed.Wpf.Controls
{
  public class NumericTextBox : TextBox
  {
  }
}
