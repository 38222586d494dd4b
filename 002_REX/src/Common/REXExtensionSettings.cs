/*
 * Adds an extension link to the settings loader. When built from an REXExtension, settings folders
 * are keyed by the name the extension reports, and the extension's application and context are
 * passed through. When built from a bare REXContext, ThisExtension stays null until it is set, so
 * loading falls back to the base rule that uses the context's extension name.
 */
using Autodesk.REX.Common;

namespace REX.Common
{
  public class REXExtensionSettings : REXExtensionBaseSettings, IREXThisExtension
  {
    //-------------------------------------------------------------------------------
    #region property
    /***************************************************************************************************/
    // ** ThisExtension
    //   
    /***************************************************************************************************/
    public REXExtension ThisExtension
    {
      get
      {
        return ExtensionRef;
      }
      set
      {
        // Setting the extension after construction changes which name the next LoadSettings call
        // uses.
        ExtensionRef = value;
      }
    }
    /***************************************************************************************************/
    // ** ThisApplication
    //   
    /***************************************************************************************************/
    public REXApplication ThisApplication
    {
      get
      {
        if (ExtensionRef != null)
          return ExtensionRef.ThisApplication;
        return null;
      }
    }
    /***************************************************************************************************/
    // ** ThisContext
    //   
    /***************************************************************************************************/
    public REXContext ThisContext
    {
      get
      {
        // The context comes from the extension's application, not from the REXContext passed to
        // the base constructor.
        if (ExtensionRef != null)
          return ExtensionRef.ThisApplication.Context2;
        return null;
      }
    }
    /***************************************************************************************************/
    #endregion
    //-------------------------------------------------------------------------------
    #region variables
    REXExtension ExtensionRef;
    #endregion
    //-------------------------------------------------------------------------------
    #region constructor
    /***************************************************************************************************/
    // ** REXExtensionSettings
    //   
    /***************************************************************************************************/
    public REXExtensionSettings(REXContext Ctx) : base(Ctx)
    {
    }
    /***************************************************************************************************/
    // ** REXExtensionSettings
    //   
    /***************************************************************************************************/
      public REXExtensionSettings(REXExtension Ext) : base(Ext.Context)
    {
      // The base constructor has already built the environment from Ext.Context before this
      // reference is stored.
      ExtensionRef = Ext;
    }
    /***************************************************************************************************/
    #endregion
    //-------------------------------------------------------------------------------
    #region virtual
    /***************************************************************************************************/
    // ** LoadSettings
    //   
    /***************************************************************************************************/
    public override bool LoadSettings()
    {
      if (ThisExtension == null)
        return base.LoadSettings();
      // OnGetExtensionName(Name) may differ from Context.Extension.Name, and the folders searched
      // follow whichever name is used.
      return LoadContextSettings(ThisExtension.OnGetExtensionName(REXExtensionNameContext.Name));
    }
    /***************************************************************************************************/
    #endregion
    //-------------------------------------------------------------------------------
  }
}
