// Stand-in for the extension framework's engine services: errors, progress windows, texts (Autodesk.REX.Common).
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.REX.Common
{
    /// <summary>
    /// Errors the engine and the extension report during a run.
    /// </summary>
    public class REXEngineErrors
    {
        private int Count;

        public bool Is
        {
            get { return Count > 0; }
        }

        /// <summary>
        /// Nothing lists the errors, so only their number is kept.
        /// </summary>
        public void AddError(string Text, string Details, object Source, REXErrorLevel Level)
        {
            Count++;
        }
    }

    public class REXEngineTools
    {
        public readonly IREXProgress Progress = new REXProgressWindow();
        public readonly IREXProgress ProgressTask = new REXProgressWindow();
    }

    /// <summary>
    /// The engine's texts. The stand-in engine carries no text tables, so a key is its own text.
    /// </summary>
    public class REXEngineResources
    {
        public string Text(string Name)
        {
            return Name;
        }
    }

    /// <summary>
    /// A small window with a header, a status text and a bar of Steps steps.
    /// </summary>
    internal class REXProgressWindow : IREXProgress
    {
        private Form form;
        private Label headerLabel;
        private Label textLabel;
        private ProgressBar bar;
        private string header = "";
        private string text = "";
        private int position;
        private int steps;

        public string Header
        {
            get { return header; }
            set { header = value; Refresh(); }
        }

        public string Text
        {
            get { return text; }
            set { text = value; Refresh(); }
        }

        public int Position
        {
            get { return position; }
            set { position = value; Refresh(); }
        }

        public int Steps
        {
            get { return steps; }
            set { steps = value; Refresh(); }
        }

        public void Show(IWin32Window parent)
        {
            if (form == null)
            {
                form = new Form { FormBorderStyle = FormBorderStyle.FixedToolWindow, ClientSize = new Size(320, 80), StartPosition = FormStartPosition.CenterScreen, ShowInTaskbar = false, ControlBox = false };
                headerLabel = new Label { Location = new Point(8, 6), Size = new Size(304, 18) };
                textLabel = new Label { Location = new Point(8, 26), Size = new Size(304, 18) };
                bar = new ProgressBar { Location = new Point(8, 50), Size = new Size(304, 20) };
                form.Controls.AddRange(new Control[] { headerLabel, textLabel, bar });
            }
            Refresh();
            if (!form.Visible)
                form.Show(parent);
            form.Refresh();
        }

        public void Show(IWin32Window parent, int steps)
        {
            this.steps = steps;
            position = 0;
            Show(parent);
        }

        public void Step()
        {
            Position = position + 1;
        }

        public void Step(string header, string text)
        {
            this.header = header;
            this.text = text;
            Step();
        }

        public void Hide()
        {
            if (form != null)
                form.Hide();
        }

        private void Refresh()
        {
            if (form == null)
                return;
            headerLabel.Text = header;
            textLabel.Text = text;
            bar.Maximum = steps > 0 ? steps : 1;
            bar.Value = position < 0 ? 0 : position > bar.Maximum ? bar.Maximum : position;
            if (form.Visible)
                form.Refresh();
        }
    }
}
