namespace CommonControls.Configuration {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Configuration;
  using System.Linq;
  using System.Reflection;
  using System.Runtime.CompilerServices;
  using System.Windows;
  using System.Windows.Forms;
  using System.Windows.Data;
  using System.Windows.Controls;
  using System.Linq.Expressions;
  using MessageBox = System.Windows.Forms.MessageBox;
  using Binding = System.Windows.Data.Binding;
  using ComboBox = System.Windows.Controls.ComboBox;
  using System.Data;
  using System.IO;

  public abstract class CommonAppSettings : ICommonAppSettings {

    // Loads the settings from the external settings file on creation
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected CommonAppSettings() {
      Load();
    }

    // Provides access to the "this" reference of the class that inherits from CommonAppSettings. Allows read and write property access.
    private ICommonAppSettings thisRef;
    [SkipThis]
    public ICommonAppSettings ThisReference {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return thisRef; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { thisRef = value; }
    }

    // This property needs to be overwritten by each inherit class of CommonAppSettings to set its own value
    [SkipThis]
    public string WorkingFolderName {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { throw new Exception("VersionInfo Not Implemented"); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { throw new Exception("VersionInfo Not Implemented"); }
    }

    // This property needs to be overwritten by each inherit class of CommonAppSettings to set its own value
    [SkipThis]
    public string VersionInfo {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { throw new Exception("VersionInfo Not Implemented"); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { throw new Exception("VersionInfo Not Implemented"); }
    }

    // This property needs to be overwritten by each inherit class of CommonAppSettings to set its own value
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual string GetConfPath() {
      throw (new ConfigurationNotImplementedException("GetConfPath Not Implemented"));
    }

    // This functions loads settings from the external settings file (if exists) to the relevant class (set as run in the constructor)
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void LoadMemberOnly(Expression<Func<object>> propertyNameLambda) {
      // Get the related MemberExpression
      MemberExpression me;
      if (propertyNameLambda.Body is UnaryExpression) {
        UnaryExpression ue = propertyNameLambda.Body as UnaryExpression;
        me = ue.Operand as MemberExpression;
      }
      else {
        me = propertyNameLambda.Body as MemberExpression;
      }

      if (me != null) {
        TryLoadFromFile(me.Member.Name);
      }
    }

    // This functions loads settings from the external settings file (if exists) to the relevant class (set as run in the constructor)
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Load() {
      TryLoadFromFile();
    }

    // This functions loads settings from the external settings file (if exists) to the relevant class (set as run in the constructor)
    [MethodImpl(MethodImplOptions.NoInlining)]
    void TryLoadFromFile(string filter =null) {
      try {

        string configPath = GetConfPath();

        ExeConfigurationFileMap configFile = new ExeConfigurationFileMap();
        configFile.ExeConfigFilename = configPath;
        Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);

        // Get all public properties
        PropertyInfo[] displayProps = this.GetType().GetProperties();

        // Go over all public properties
        foreach (PropertyInfo p in displayProps) {
          // Check if there is a need to skip this property
          bool bSkip = false;
          if (filter != null) {
            if (filter != p.Name) {
              bSkip = true;
            }
          }
          if (bSkip == false) {
            // By pass properties that marked with ignore
            if (!IsMarkedWithIgnore(p) && !p.PropertyType.IsArray) {

              if (configuration != null && configuration.AppSettings != null && configuration.AppSettings.Settings != null && configuration.AppSettings.Settings[p.Name] != null) {

                string val = configuration.AppSettings.Settings[p.Name].Value;

                // Check of value is not null
                if (val != null) {

                  // Load the property value from the external configuration file
                  // Using try-catch, because sometime there might be a conversion
                  // problem (i.e. settings file is corrupted, or was dit manually)
                  try {

                    // Check if property type is enum, if so, convert to enum - otherwise perform the regular action
                    if (p.PropertyType.IsEnum == true) {
                      object enumVal = Enum.Parse(p.PropertyType, val);
                      p.SetValue(this, enumVal, null);
                    }
                    else {
                      p.SetValue(this, Convert.ChangeType(val, p.PropertyType), null);
                    }
                  }
                  catch (Exception e) {
                    // If there is a problem with the setting (such as faulty setting file) the default value for the property will be taken
                  }
                }
              }
              else {

                // Not in configuration file, lets read the DefaultValueAttribute (if exists)
                object[] attrs = p.GetCustomAttributes(true);

                // Go over the attributes
                foreach (Attribute atr in attrs) {
                  if (atr is DefaultValueAttribute) {
                    object objVal = ((DefaultValueAttribute)atr).Value; // Set value by attribute
                    try {
                      p.SetValue(this, objVal, null);
                    }
                    catch (Exception e) {
                      // If there is a problem with the setting (such as faulty setting file) the default value for the property will be taken
                    }
                  }
                }
              }
            }
          }
        }
      }
      catch (ConfigurationNotImplementedException e) {
        MessageBox.Show(e.Message, "Load Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    // Reloads the settings from the external settings file
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void ReLoad() {
      this.Load();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void SaveMemberOnly(Expression<Func<object>> propertyNameLambda) {
      // Get the related MemberExpression
      MemberExpression me;
      if (propertyNameLambda.Body is UnaryExpression) {
        UnaryExpression ue = propertyNameLambda.Body as UnaryExpression;
        me = ue.Operand as MemberExpression;
      }
      else {
        me = propertyNameLambda.Body as MemberExpression;
      }

      if (me != null) {
        TrySaveToFile(me.Member.Name);
      }
    }

    // Sets the external settings file with the configuration from the settings class (and update DefaultValueAttribute)
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Save() {
      TrySaveToFile();
    }

    // Sets the external settings file with the configuration from the settings class (and update DefaultValueAttribute)
    [MethodImpl(MethodImplOptions.NoInlining)]
    void TrySaveToFile(string filter = null) {
      try {
        string configPath = GetConfPath();
        string directory = Path.GetDirectoryName(configPath);
        if (!Directory.Exists(directory)) {
          Directory.CreateDirectory(directory);
        }
        if (!Directory.Exists(directory)) {
          return;
        }

        ExeConfigurationFileMap configFile = new ExeConfigurationFileMap();
        configFile.ExeConfigFilename = configPath;
        Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);

        PropertyInfo[] displayProps = this.GetType().GetProperties();

        foreach (PropertyInfo p in displayProps) {
          // Check if there is a need to skip this property
          bool bSkip = false;
          if (filter != null) {
            if (filter != p.Name) {
              bSkip = true;
            }
          }
          if (bSkip == false) {
            // By pass properties that marked with ignore or do not save
            if (!IsMarkedWithIgnore(p) && !IsMarkedWithDoNotSave(p)) {
              // By pass arrays
              if (!(p.PropertyType.IsArray)) {
                // Check if the setting already exists, if so, remove it (else, continue)
                if (configuration.AppSettings.Settings[p.Name] != null) {
                  configuration.AppSettings.Settings.Remove(p.Name);
                }

                // Check if a property value exist, ignore default values that cannot be written to the configuration file
                object val = p.GetValue(this, null);
                if (val != null) {
                  configuration.AppSettings.Settings.Add(p.Name, val.ToString());
                }
              }
            }
          }
        }
        configuration.Save(ConfigurationSaveMode.Modified);
        ConfigurationManager.RefreshSection("appSettings");
      }
      catch (ConfigurationNotImplementedException e) {
        MessageBox.Show(e.Message, "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    #region helpers
    /// <summary>
    /// Returns if property has SkipThisAttribute.
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    bool IsMarkedWithIgnore(PropertyInfo p) {
      bool bSkip = false;
      object[] attrs = p.GetCustomAttributes(true);
      foreach (Attribute atr in attrs) {
        if (atr is SkipThisAttribute) {
          bSkip = true;
          break;
        }
      }
      return bSkip;
    }

    /// <summary>
    /// Returns if property has DoNotSaveAttribute.
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    bool IsMarkedWithDoNotSave(PropertyInfo p) {
      bool bDo = false;
      object[] attrs = p.GetCustomAttributes(true);
      foreach (Attribute atr in attrs) {
        if (atr is DoNotSaveAttribute) {
          bDo = true;
          break;
        }
      }
      return bDo;
    }
    #endregion helpers
  }
}
