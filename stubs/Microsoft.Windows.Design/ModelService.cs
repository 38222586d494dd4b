// Stand-in for the Visual Studio WPF designer (Microsoft.Windows.Design.Services): the model service, which gives the root of the edited document.
using Microsoft.Windows.Design.Model;

namespace Microsoft.Windows.Design.Services
{
  public class ModelService
  {
    public ModelService( ModelItem root )
    {
      this.Root = root;
    }

    public ModelItem Root { get; private set; }
  }
}
