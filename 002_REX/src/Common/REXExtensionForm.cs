/*
 * Base Windows Forms window for REX extensions: it holds a reference to its extension and reaches
 * the application, context, product type and run context through it. Each of these falls back to
 * null or an undefined value when no extension is set. In modeless control mode the form also gets
 * a FormHook, and the FormHookUpdate methods pass calls on to it, doing nothing when no hook was
 * made.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using Autodesk.REX.Framework;
using Autodesk.REX.Common;
using Autodesk.Common;

namespace REX.Common
{
  public class REXExtensionForm : Form, IREXThisExtension
  {
    private REX.Common.Win32.FormHook FormHookRef;

    private REX.Common.REXExtension ExtensionRef;

    internal void FormHookUpdate()
    {
      if (this.FormHookRef == null)
        return;
      this.FormHookRef.Update();
    }

    internal void FormHookUpdate(Control.ControlCollection containerControls)
    {
      if (this.FormHookRef == null)
        return;
      this.FormHookRef.Update(containerControls);
    }

    public REXExtensionForm()
    {
    }

    public REXExtensionForm(REXExtension Ext)
    {
      // The extension is stored first because ThisContext reads it; the hook is created only when
      // an extension is given and its context reports modeless mode.
      this.ExtensionRef = Ext;
      if (this.ExtensionRef == null || this.ThisContext.Control.ControlMode != REXControlMode.REX_Modeless)
        return;
      this.FormHookRef = new REX.Common.Win32.FormHook(this);
    }

    [Browsable(false)]
    public REXExtension ThisExtension
    {
      get
      {
        return this.ExtensionRef;
      }
      set
      {
        // Setting the extension here never creates a FormHook; only the constructor does that.
        this.ExtensionRef = value;
      }
    }

    [Browsable(false)]
    public REXApplication ThisApplication
    {
      get
      {
        if (this.ExtensionRef != null)
          return this.ExtensionRef.ThisApplication;
        return null;
      }
    }

    [Browsable(false)]
    public REXContext ThisContext
    {
      get
      {
        if (this.ExtensionRef != null)
          return this.ExtensionRef.ThisApplication.Context2;
        return null;
      }
    }

    public REXInterfaceType ThisProduct
    {
      get
      {
        if (this.ThisContext != null)
          return this.ThisContext.Product.Type;
        return REXInterfaceType.REXInterfaceProduct_Undefined;
      }
    }

    public REXExtensionContext.REXStandardRunContext ThisRunContext
    {
      get
      {
        if (this.ThisExtension != null)
          return this.ThisExtension.ExtensionContext.Control.StandardRunContext;
        return REXExtensionContext.REXStandardRunContext.None;
      }
    }
  }
}
