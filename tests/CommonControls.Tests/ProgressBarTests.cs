using System.Windows.Forms;
using Autodesk.REX.Common;
using Xunit;

namespace CommonControls.Tests
{
    public class ProgressBarTests
    {
        class Progress : IREXProgress
        {
            public bool Hidden;

            public string Header { get; set; }
            public string Text { get; set; }
            public int Position { get; set; }
            public int Steps { get; set; }
            public void Show(IWin32Window parent) { }
            public void Show(IWin32Window parent, int steps) { }
            public void Step() { }
            public void Step(string header, string text) { }
            public void Hide() { Hidden = true; }
        }

        [Fact]
        public void HideRexProgressBar_HidesTheProgress()
        {
            Progress progress = new Progress();
            REXHelpers.ProgressBar.HideRexProgressBar(progress);
            Assert.True(progress.Hidden);
        }
    }
}
