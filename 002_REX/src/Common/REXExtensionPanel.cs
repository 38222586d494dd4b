/*
 * A WinForms panel that exposes the REX extension it belongs to, along with that extension's
 * application, context, product type and run context, all read through one stored extension
 * reference. SetControl either adds a control to the panel straight away or, in one-instance mode,
 * keeps a control together with a main control. In that mode the control is shown in the panel
 * only while the main control is visible, and this is re-checked whenever the main control's
 * visibility or parent changes.
 */
using System;
using System.Windows.Forms;

using Autodesk.REX.Common;

using REX.Common;

namespace REX.Common
{
  public class REXExtensionPanel : Panel, IREXThisExtension
  {
    /// <summary>
    /// Set only in one-instance mode: ControlRef is added to or removed from the panel, and
    /// ControlMainRef's visibility decides which.
    /// </summary>
    private Control ControlRef;
    private Control ControlMainRef;

    public REXExtensionPanel() 
    {
    }

    public REXExtensionPanel(REXExtension Ext) 
    {
      ExtensionRef = Ext;
    }

    #region IThisProgram Members
    REXExtension ExtensionRef = null;

    /// <summary>
    /// Ссылка на расширение
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public REXExtension ThisExtension
    {
      get
      {
        return ExtensionRef;
      }
      set
      {
        ExtensionRef = value; 
      }
    }

    [System.ComponentModel.Browsable(false)]
    public REXApplication ThisApplication
    {
      get
      {
        if (ExtensionRef != null)
          return ExtensionRef.ThisApplication;

        return null;
      }
    }

    [System.ComponentModel.Browsable(false)]
    public REXContext ThisContext
    {
      get
      {
        if (ExtensionRef != null)
          return ExtensionRef.ThisApplication.Context2;

        return null;
      }
    }

    /// <summary>
    /// Текущий продукт Autodesk
    /// </summary>
    public REXInterfaceType ThisProduct
    {
      get
      {
        // Falls back to Undefined when there is no context, which is the case whenever no
        // extension is set.
        if (ThisContext != null)
          return ThisContext.Product.Type;

        return REXInterfaceType.Undefined;
      }
    }

    /// <summary>
    /// Текущий контекст выполнения расширения
    /// </summary>
    public REXExtensionContext.REXStandardRunContext ThisRunContext
    {
      get
      {
        if (ThisExtension != null)
          return ThisExtension.ExtensionContext.Control.StandardRunContext;
        return REXExtensionContext.REXStandardRunContext.None;
      }
    }
    #endregion

    /// <summary>
    /// When OneInstance is true the control is not added here; it first appears when Refresh runs
    /// after the main control's visibility or parent changes.
    /// </summary>
    public void SetControl(Control control, Control controlMain, bool OneInstance)
    {
      if (OneInstance == true)
      {
        ControlRef = control;
        ControlMainRef = controlMain; 
        ControlMainRef.VisibleChanged += new EventHandler(ControlMainRef_VisibleChanged);
        ControlMainRef.ParentChanged += new EventHandler(ControlMainRef_ParentChanged);
        return;
      }

      this.Controls.Add(control);
    }


    #region RefreshingControl
    void ControlMainRef_ParentChanged(object sender, EventArgs e)
    {
      Refresh();
    }

    void ControlMainRef_VisibleChanged(object sender, EventArgs e)
    {
      Refresh();
    }

    /// <summary>
    /// Inside this class the handlers call this private Refresh, not Control.Refresh. Layout is
    /// suspended so that adding or clearing controls causes one layout pass.
    /// </summary>
    void Refresh()
    {
      this.SuspendLayout();

      // Nothing changes once either control is disposed.
      if ((ControlMainRef.IsDisposed == false) && (ControlRef.IsDisposed == false))
      {
        // Adds the control only if it is missing, so repeated events never add it twice; when the
        // main control is hidden, every control in the panel is cleared, not only ControlRef.
        if (ControlMainRef.Visible == true)
        {
          if (!this.Controls.Contains(ControlRef))
          {
						this.Controls.Add(ControlRef);
          }
        }

        else if (this.Controls.Contains(ControlRef) == true)
          this.Controls.Clear();
      }

      this.ResumeLayout();
    }
    #endregion
  }
}
