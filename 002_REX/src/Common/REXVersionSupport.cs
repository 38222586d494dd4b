using System;
using System.Globalization;
using System.Reflection;

namespace REX.Common
{
  static class REXVersionSupport
  {
    #region "Version Control Support"

    /// <summary>
    /// Returns the major and minor component of the Execture Assembly
    /// </summary>
    /// <returns>Version String (i.e. '1.0.2') as string</returns>
    public static string GetExecutingAssemblyVersion()
    {
      return GetExecutingAssemblyVersion(false);
    }

    /// <summary>
    /// Returns the Version string of the executing assembly
    /// </summary>
    /// <param name="Build">If True includes the build version (Default=False)</param>
    public static string GetExecutingAssemblyVersion(bool Build)
    {
      return GetVersionString(Assembly.GetExecutingAssembly().GetName().Version, Build);
    }

    /// <summary>
    /// Returns the Version string for an AssemblyName object
    /// </summary>
    /// <param name="Ver">A Version object (from AssemblyName.Version)</param>
    public static string GetVersionString(Version Ver)
    {
      return GetVersionString(Ver, false);
    }

    /// <summary>
    /// Returns the Version string for an AssemblyName object
    /// </summary>
    /// <param name="Ver">A Version object (from AssemblyName.Version)</param>
    /// <param name="Build">If True includes the build version (Default=False)</param>
    public static string GetVersionString(Version Ver, bool Build)
    {
      string Out;

      Out = Ver.Major.ToString() + "." + Ver.Minor.ToString();

      if (Ver.Build != 0)
        Out = Out + "." + Ver.Build;

      if (Build && Ver.Revision != 0)
        Out = Out + "." + Ver.Revision;

      return Out;
    }

    /// <summary>
    /// Returns the version for a Version object as a double
    /// </summary>
    /// <param name="Ver">A Version object (from AssemblyName.Version)</param>
    /// <remarks>Should really only be used for older code where we need a double</remarks>
    public static double GetVersionDouble(Version Ver)
    {
      // Only major and minor count, so 2.1 and 2.10 both become 2.1 as a double.
      return GetVersionDouble(Ver.Major.ToString() + "." + Ver.Minor.ToString());
    }

    /// <summary>
    /// Returns the version for a Version object as a double
    /// </summary>
    /// <param name="Ver">A Version string <see cref="GetVersionString">GetVersionString(...)</see></param>
    /// <remarks>Should really only be used for older code where we need a double</remarks>
    public static double GetVersionDouble(string Ver)
    {
      // en-US format keeps the decimal point as '.' whatever the user's culture; a malformed
      // string throws FormatException.
      return Convert.ToDouble(Ver, new CultureInfo("en-US", false).NumberFormat);
    }

    #endregion
  }
}
