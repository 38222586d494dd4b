using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Xceed.Wpf.DataGrid.VisualStudio.Design
{
  /// <summary>
  /// Modal box naming the design assembly and its version, closed with OK.
  /// </summary>
  public class AboutForm : Form
  {
    public AboutForm()
    {
      AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();

      Label infoLabel = new Label();
      infoLabel.Text = assemblyName.Name + "\r\nVersion " + assemblyName.Version;
      infoLabel.Location = new Point( 12, 12 );
      infoLabel.Size = new Size( 300, 40 );

      Button okButton = new Button();
      okButton.Text = "OK";
      okButton.DialogResult = DialogResult.OK;
      okButton.Location = new Point( 237, 60 );

      this.Text = "About";
      this.ClientSize = new Size( 324, 95 );
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.AcceptButton = okButton;
      this.Controls.Add( infoLabel );
      this.Controls.Add( okButton );
    }
  }
}
