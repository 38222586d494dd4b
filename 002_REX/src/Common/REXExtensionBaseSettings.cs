/*
 * Reads extension settings from settings.xml files and keeps the result: language and user
 * interface support flags, plus a list of context entries that are looked up later by name.
 * LoadSettings() passes the extension name to LoadContextSettings. That method loads up to three
 * module folders in a fixed order, and each file goes through LoadSettingsXML. The parser walks
 * ROXML, then settings, then control elements. Every other node goes to the virtual OnParse, so
 * subclasses can read their own elements. Context entries pile up across all files that load,
 * while the two flag objects are overwritten by each later control block.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Autodesk.REX.Common;

namespace REX.Common
{
  public class REXExtensionBaseSettings
  {
    //-------------------------------------------------------------------------------
    #region varaibles
    REXEnvironment   EnvRef;
    /// <summary>
    /// Kept so that the parameterless LoadSettings can read the extension name from it.
    /// </summary>
    REXContext       CtxRef;
    //-------------------------------------------------------------------------------
    public REXExtensionSettingsLanguages    Languages = new REXExtensionSettingsLanguages();
    /// <summary>
    /// Both flag objects keep Valid unset until a loaded control block contains the matching
    /// element; a later file's element overwrites Supported.
    /// </summary>
    public REXExtensionSettingsUserInterface UserInterface = new REXExtensionSettingsUserInterface();
    //-------------------------------------------------------------------------------
    List<REXExtensionSettingsContext> Contexts = new List<REXExtensionSettingsContext>();
    #endregion
    //-------------------------------------------------------------------------------
    #region constructor
    /***************************************************************************************************/
    // ** REXExtensionBaseSettings
    //   
    /***************************************************************************************************/
    public REXExtensionBaseSettings(REXContext Ctx)
    {
      CtxRef = Ctx;
      // Every folder searched for settings.xml is resolved through this environment, built from
      // the product's version name.
      EnvRef = new REXEnvironment(Ctx.Product.VersionName);
    }
    /***************************************************************************************************/
    #endregion
    //-------------------------------------------------------------------------------
    #region virtual
    /***************************************************************************************************/
    // ** LoadSettings
    //   
    /***************************************************************************************************/
    public virtual bool LoadSettings()
    {
      // Subclasses can override this to use another name, as REXExtensionSettings does with the
      // extension's own reported name.
      return LoadContextSettings(CtxRef.Extension.Name);
    }
    /***************************************************************************************************/
    // ** LoadContextSettings
    //   
    /***************************************************************************************************/
    public virtual bool LoadContextSettings(string CtxName)
    {
      // The && short-circuits, so a failure in the global folder skips both local folders. Because
      // contexts are appended in this order and FindContext returns the first match, a global
      // entry hides a same-named entry from a later folder.
      return (((LoadSettings(EnvRef.GetModulePath(REXEnvironment.PathType.Global, CtxName))) &&
               (LoadSettings(EnvRef.GetModulePath(REXEnvironment.PathType.Local, CtxName)))) &&
               (LoadSettings(EnvRef.GetModulePath(REXEnvironment.PathType.Local_CommonApplicationData, CtxName))));
    }
    /***************************************************************************************************/
    #endregion
    //-------------------------------------------------------------------------------
    #region LoadSettings
    /***************************************************************************************************/
    // ** LoadSettings
    //   
    /***************************************************************************************************/
    public bool LoadSettings(string Folder)
    {
      try
      {
        string path = Folder;
        // An empty folder means the environment could not resolve a path; returning false stops
        // the chain in LoadContextSettings.
        if (path == "")
        {
          REXLogger.Log("Bad environment!\n" + Environment.StackTrace.ToString());
          return false;
        }
        //-----------------------------------------------------------
        string SettingsPath = path + "\\settings.xml";
        // A missing file counts as success, so only an empty folder or a failed parse can make
        // loading fail.
        if (!System.IO.File.Exists(SettingsPath))
          // bez pliku settings.xml nie udzielamy komunikatu o bledzie,
          // poniewaz moze on nie istniec
          return true;
        //-----------------------------------------------------------
        return LoadSettingsXML(SettingsPath);
      }
      catch (Exception E)
      {
        // Catches exceptions that LoadSettingsXML does not handle itself, such as I/O errors or
        // exceptions thrown by an OnParse override.
        REXLogger.Log("Load settings xml data exception!", E);
        return false;
      }
    }
    /***************************************************************************************************/
    #endregion
    //-------------------------------------------------------------------------------
    #region find
    /***************************************************************************************************/
    // ** FindContext
    //   
    /***************************************************************************************************/
    public REXExtensionSettingsContext FindContext(string Name)
    {
      foreach (REXExtensionSettingsContext Ctx in Contexts)
      {
        // The match ignores case by lowering both sides. The first entry in load order wins, and
        // null means no entry has that name.
        if (Ctx.Name.ToLower() == Name.ToLower())
          return Ctx;
      }
      return null;
    }
    /***************************************************************************************************/
    // ** FindContext
    //   
    /***************************************************************************************************/
    public REXExtensionSettingsContext FindContext(string Name, string SubName)
    {
      // Both the name and the subname must match, each ignoring case; as with the single-name
      // lookup, the earliest loaded entry wins.
      foreach (REXExtensionSettingsContext Ctx in Contexts)
      {
        if ((Ctx.Name.ToLower() == Name.ToLower()) &&
            (Ctx.SubName.ToLower() == SubName.ToLower()))
          return Ctx;
      }
      return null;
    }
    /***************************************************************************************************/
    #endregion
    //-------------------------------------------------------------------------------
    #region property
    /***************************************************************************************************/
    // ** GetREXEnvironment
    //   
    /***************************************************************************************************/
    public REXEnvironment GetREXEnvironment
    {
      get
      {
        return EnvRef;
      }
    }
    /***************************************************************************************************/
    #endregion
    //-------------------------------------------------------------------------------
    #region ParseSettingsXML
    /***************************************************************************************************/
    // ** OnParse
    //   
    /***************************************************************************************************/
    public virtual bool OnParse(XmlNode Node)
    {
      // Receives every node that the built-in walk does not consume. Returning false makes the
      // file's result false, but the remaining siblings are still parsed.
      return true;
    }
    /***************************************************************************************************/
    // ** LoadSettingsXML
    //   
    /***************************************************************************************************/
    protected bool LoadSettingsXML(string FullPath)
    {
      bool Result;
      try
      {
        // Load throws XmlException for malformed XML, which is handled below; I/O errors fall
        // through to the caller's catch in LoadSettings.
        XmlDocument XmlDoc = new XmlDocument();
        //-------------------------------------------------------------------
        XmlDoc.Load(FullPath);
        //-------------------------------------------------------------------
        Result = true;
        // jezeli są wezly to parsujemy je
        if (XmlDoc.HasChildNodes)
        {
          for (int Cnt = 0; Cnt < XmlDoc.ChildNodes.Count; Cnt++)
          {
            // Document-level children also include the XML declaration and any comments, and these
            // reach OnParse like any other node that is not ROXML.
            if (XmlDoc.ChildNodes[Cnt].Name == "ROXML")
            {
              // A failure inside ROXML ends the parse at once, while OnParse results at this level
              // are only combined with &= so parsing continues.
              if (!ParseSettingsXMLROXML(XmlDoc.ChildNodes[Cnt]))
                return false;
              continue;
            }
            Result &= OnParse(XmlDoc.ChildNodes[Cnt]);
          }
        }
      }
      catch (XmlException E)
      {
        REXLogger.Set("Engine");
        REXLogger.Log("Parse settings xml data exception!", E);
        return false;
      }
      return Result;
    }
    /***************************************************************************************************/
    // ** ParseSettingsXMLROXML
    //   
    /***************************************************************************************************/
    bool ParseSettingsXMLROXML(XmlNode Node)
    {
      bool Result = true;
      //-------------------------------------------------------------------
      if (Node.HasChildNodes)
      {
        for (int Cnt = 0; Cnt < Node.ChildNodes.Count; Cnt++)
        {
          // ParseSettingsControl always returns true, so a false from here comes from an OnParse
          // call inside settings. That false stops the remaining ROXML children from being read.
          if (Node.ChildNodes[Cnt].Name == "settings")
          {
            if (!ParseSettingsXMLSettings(Node.ChildNodes[Cnt]))
              return false;
            continue;
          }
          Result &= OnParse(Node.ChildNodes[Cnt]);
        }
      }
      return Result;
    }
    /***************************************************************************************************/
    // ** ParseSettingsXMLSettings
    //   
    /***************************************************************************************************/
    bool ParseSettingsXMLSettings(XmlNode Node)
    {
      bool Result = true;
      //-------------------------------------------------------------------
      if (Node.HasChildNodes)
      {
        for (int Cnt = 0; Cnt < Node.ChildNodes.Count; Cnt++)
        {
          if (Node.ChildNodes[Cnt].Name == "control")
          {
            if (!ParseSettingsControl(Node.ChildNodes[Cnt]))
              return false;
            continue;
          }
          Result &= OnParse(Node.ChildNodes[Cnt]);
        }
      }
      return Result;
    }
    /***************************************************************************************************/
    // ** CheckOperatingSystem
    //   
    /***************************************************************************************************/
    public bool CheckOperatingSystem(string osDisable)
    {
        // Returns false when the running system matches any entry in the disable list. Entries are
        // separated by ";" and each one is "operator version [architecture]". Example on Windows
        // 6.1.7601 with "< 6.2": the running version is cut to 6.1, 6.1 < 6.2 holds, and the
        // method returns false. With "= 6.1.7601", the full three-part version is compared and is
        // equal, so the result is also false.
        if (!String.IsNullOrEmpty(osDisable))
        {
            string[] osDisableInfos = osDisable.Split(';');
            foreach (string osDisableInfo in osDisableInfos)
            {
                if (!String.IsNullOrEmpty(osDisableInfo))
                {
                    string[] osOneInfos = osDisableInfo.Split(' ');

                    Version osVersion = Environment.OSVersion.Version;
                    string osArchitecture = "";
                    string osOperator = "=";

                    if (osOneInfos.Length > 0)
                        osOperator = osOneInfos[0];
                    // An entry with no version token ends the whole loop through the else branch
                    // below, so later entries are not checked.
                    if (osOneInfos.Length > 1)
                    {
                        // new Version needs at least major.minor, so "6" throws here. The
                        // running OS version is cut to the parts given in the entry before comparing.
                        osVersion = new Version(osOneInfos[1]);
                        Version curVersion = Environment.OSVersion.Version;
                        if (osVersion.Build < 0)
                            curVersion = new Version(curVersion.Major, curVersion.Minor);
                        else if (osVersion.Revision < 0 && curVersion.Build >= 0)
                            curVersion = new Version(curVersion.Major, curVersion.Minor, curVersion.Build);
                        // The optional third token narrows a match to one process architecture.
                        if (osOneInfos.Length > 2)
                            osArchitecture = osOneInfos[2];
  
                        bool isDisable = false;
                        if (osOperator == "=") if (curVersion == osVersion) isDisable = true;
                        if (osOperator == "<") if (curVersion < osVersion) isDisable = true;
                        if (osOperator == ">") if (curVersion > osVersion) isDisable = true;
                        if (osOperator == "<=") if (curVersion <= osVersion) isDisable = true;
                        if (osOperator == ">=") if (curVersion >= osVersion) isDisable = true;
                        if (isDisable)
                        {
                            // With an architecture given, a version match disables only when the
                            // process architecture string equals it exactly; otherwise the next
                            // entry is checked.
                            if (!String.IsNullOrEmpty(osArchitecture))
                            {
                                if (REXLibrary.GetProcessArchitecture() == osArchitecture)
                                    return false;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    else
                        break;
                }
            }
        }
      return true;
    }
    /***************************************************************************************************/
    // ** ParseSettingsControl
    //   
    /***************************************************************************************************/
    bool ParseSettingsControl(XmlNode Node)
    {
      if (Node.HasChildNodes)
      {
        for (int Cnt = 0; Cnt < Node.ChildNodes.Count; Cnt++)
        {
          //-------------------------------------------------------------------
          if (Node.ChildNodes[Cnt].Name == "languages")
          {
            // Only a languages or userinterface element inside a control block sets the flags, and
            // a later file overrides an earlier one.
            Languages.Supported = REXXMLHelper.GetAttributeAsBool(Node.ChildNodes[Cnt], "supported");
            Languages.Valid = true;
          }
          //-------------------------------------------------------------------
          if (Node.ChildNodes[Cnt].Name == "userinterface")
          {
            UserInterface.Supported = REXXMLHelper.GetAttributeAsBool(Node.ChildNodes[Cnt], "supported");
            UserInterface.Valid = true;
          }
          //-------------------------------------------------------------------
          if (Node.ChildNodes[Cnt].Name == "context")
          {
            // Each context element becomes one entry.
            REXExtensionSettingsContext Ctx = new REXExtensionSettingsContext();
            //-------------------------------------
            Ctx.Name = REXXMLHelper.GetAttributeAsString(Node.ChildNodes[Cnt], "name");
            Ctx.SubName = REXXMLHelper.GetAttributeAsString(Node.ChildNodes[Cnt], "subname");
            Ctx.MinVersion = REXXMLHelper.GetAttributeAsString(Node.ChildNodes[Cnt], "version");
            Ctx.Options = REXXMLHelper.GetAttributeAsString(Node.ChildNodes[Cnt], "optionlist");
            Ctx.Supported = REXXMLHelper.GetAttributeAsBool(Node.ChildNodes[Cnt], "supported");
            Ctx.Languages = REXXMLHelper.GetAttributeAsString(Node.ChildNodes[Cnt], "languages");
            Ctx.Architecture = REXXMLHelper.GetAttributeAsString(Node.ChildNodes[Cnt], "architecture");
            //------------------------------------------------------------------
            Ctx.OperatingSystem = REXXMLHelper.GetAttributeAsString(Node.ChildNodes[Cnt], "os.disable");
            //------------------------------------------------------------------
            // nie bylo ich wczesniej w komponencie wiec wg wczesniejszej wersji
            // traktujemy ze sa obslugiwane
            //------------------------------------------------------------------
            if (!REXXMLHelper.IsAttribute(Node.ChildNodes[Cnt], "parameters"))
            {
              Ctx.Parameters = true;
            }
            else  
            {
              // ReadStatus.Parameters records that the attribute was really present, so readers
              // can tell an explicit value from the true default set above.
              Ctx.ReadStatus.Parameters = true;
              Ctx.Parameters = REXXMLHelper.GetAttributeAsBool(Node.ChildNodes[Cnt], "parameters");
            }
            //------------------------------
            if (Ctx.Architecture != "")
            {
              if (REXLibrary.GetProcessArchitecture() != Ctx.Architecture)
                Ctx.Supported = false;
            }
            //-------------------------------
            if (Ctx.Supported)
            {
              // The OS check runs only on an entry that is still supported, so a disable list can
              // turn support off but never on.
              Ctx.Supported = CheckOperatingSystem(Ctx.OperatingSystem);
            }
            //-------------------------------
            if (REXXMLHelper.IsAttribute(Node.ChildNodes[Cnt], "form"))
            {
              // Any form value other than "non-modal" or "control" gives Modal. Without the
              // attribute, ControlMode keeps its default and ReadStatus.ControlMode stays unset.
              Ctx.ReadStatus.ControlMode = true;
              string pform = REXXMLHelper.GetAttributeAsString(Node.ChildNodes[Cnt], "form");
              Ctx.ControlMode = REXControlMode.Modal;
              if (pform == "non-modal") Ctx.ControlMode = REXControlMode.NonModal;
              if (pform == "control") Ctx.ControlMode = REXControlMode.Control;
            }
            //-------------------------------
            Contexts.Add(Ctx);
          }
        }
        //-------------------------------
      }
      // The result is always true; failures from this level come only from OnParse calls made
      // elsewhere.
      return true;
    }
    /***************************************************************************************************/
    #endregion
    //-------------------------------------------------------------------------------
  }
}
