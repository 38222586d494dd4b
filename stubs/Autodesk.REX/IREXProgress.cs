// Stand-in for the extension framework's progress window interface (Autodesk.REX.Common.IREXProgress).
using System.Windows.Forms;

namespace Autodesk.REX.Common
{
    public interface IREXProgress
    {
        string Header { get; set; }
        string Text { get; set; }
        int Position { get; set; }
        int Steps { get; set; }
        void Show(IWin32Window parent);
        void Show(IWin32Window parent, int steps);
        void Step();
        void Step(string header, string text);
        void Hide();
    }
}
