/*
 * Links dialog controls to the element Viewer: IWPFControl is the public control, IViewControl an
 * internal viewer holder, and IControlCommunication a data-set callback.
 */
using REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer;

namespace REX.WoodenConstruction.Resources.Dialogs {
    internal interface IControlCommunication {
        void OnDataSet();
    }

    public interface IWPFControl {
        void SetInitialFocus();
        bool Activate { get; set; }
        Viewer View { get; }
        /// <summary>
        /// Dispose is declared here without IDisposable, so a using statement cannot take an
        /// IWPFControl.
        /// </summary>
        void Dispose();
        void SetFocusBackToWPF();
    }

    internal interface IViewControl {
        Viewer GetViewer();
        IWPFControl GetChild { get; }
        void SetFocusBackToWPF();
    }
}
