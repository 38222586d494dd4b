using System;
using Microsoft.Win32;
using Autodesk.Common;

namespace REX.Common
{
  static class REXCooperation
  {
    #region "Public Functions"

    /// <summary>
    /// Returns PATHBIN of the first RBCT subkey whose name contains VersionName; null when nothing
    /// matches, the match has no Directories subkey, or the value cannot be read as a string.
    /// </summary>
    public static string GetCurrentASDPath(string VersionName)
    {
      RegistryKey AppKey = default(RegistryKey);
      RegistryKey VersionKey = default(RegistryKey);
      string InstallLocation = "";
      string[] verinfo = null;

      AppKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Autodesk\Structural\ASD\RBCT");
      if (AppKey != null)
      {
        verinfo = AppKey.GetSubKeyNames();
        if (verinfo != null)
        {
          foreach (string Ver in verinfo)
          {
            if (Ver.IndexOf(VersionName) >= 0)
            {
              VersionKey = AppKey.OpenSubKey(Ver + "\\Directories");
              if (VersionKey == null)
                break;
              try
              {
                InstallLocation = (string) (VersionKey.GetValue("PATHBIN"));
              }
              catch
              {
                break;
              }
              return InstallLocation;
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the pathname of the program used to open .dwg files, according to Acad configuration
    /// </summary>
    /// <param name="Version">Autodesk product name (for example 'ACAD'). If the parameter Version is composed by more the one AutoCAD version names (separeted by semicolon), all versions is searched to find actual path.</param>
    /// <param name="ProductVersion">Autodesk product version (for example '17.0')</param>
    public static string GetCurrentAcadPath(string Version, string ProductVersion)
    {
      RegistryKey RootKey;
      RegistryKey AppKey;
      RegistryKey ProductKey;

      string[] versions;
      string tmp;
      string CurVer = "";
      string InstallLocation = "";
      string[] verinfo = null;

      // A semicolon list is tried in order through recursion, and the first path found wins.
      if (Version != null && Version.IndexOf(';') != -1)
      {
        versions = Version.Split(';');
        if (versions != null && versions.Length > 0)
        {
          foreach (string s in versions)
          {
            tmp = GetCurrentAcadPath(s, ProductVersion);
            if (tmp != null)
              return tmp;
          }
        }
        return null;
      }

      RootKey = Registry.CurrentUser;
      if (RootKey != null && Version != null)
      {
        // The "Name:Version" form overrides ProductVersion with the part after the colon.
        if (Version.IndexOf(':') != -1)
        {
          string[] s = Version.Split(':');
          if (s != null && s.Length >= 2)
          {
            Version = s[0];
            ProductVersion = s[1];
          }
        }
        // Key names are "R" plus a dotted version, so "17" becomes "R17.0".
        if (Version.IndexOf('.') == -1)
          Version = Version + ".0";
        Version = "R" + Version;
        CurVer = "";
        AppKey =
          RootKey.OpenSubKey("SOFTWARE" + "\\" + "Autodesk" + "\\" + "AutoCAD" + "\\" + Version);
        if (AppKey != null)
        {
          // Read tue current version number from register
          CurVer = (string) (AppKey.GetValue("CurVer"));
          //if version is incompatible or not valid replace it
          if (!string.IsNullOrEmpty(CurVer) && CurVer.IndexOf(ProductVersion) < 0)
            CurVer = "";
        }

        // When CurVer is absent or does not contain ProductVersion, the first subkey whose name
        // contains ProductVersion is used instead.
        if (string.IsNullOrEmpty(CurVer) && AppKey != null)
        {
          //Search by version
          verinfo = AppKey.GetSubKeyNames();
          if (verinfo != null)
          {
            foreach(string s in verinfo)
            {
              if (s.IndexOf(ProductVersion) >= 0)
              {
                CurVer = s;
                break;
              }
            }
          }
        }
        // CurVer comes from the current-user hive, but the install location is read from the
        // local-machine hive under the same names.
        RootKey = Registry.LocalMachine;

        ProductKey =
          RootKey.OpenSubKey("SOFTWARE" + "\\" + "Autodesk" + "\\" + "AutoCAD" + "\\" + Version +
                             "\\" + CurVer);
        if (ProductKey != null)
        {
          // Read location information for this product
          InstallLocation = (string) (ProductKey.GetValue("AcadLocation"));
          // A trailing backslash is added when missing, so callers can append file names directly.
          if (!string.IsNullOrEmpty(InstallLocation) && InstallLocation.Length > 1 && !InstallLocation.EndsWith("\\"))
            InstallLocation = InstallLocation + "\\";
          return InstallLocation;
        }
      }
      return null;
    }

    #endregion
  }
}
