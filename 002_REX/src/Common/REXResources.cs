/*
 * Keeps an ordered list of resource managers and looks up strings across them.
 */
using System;
using System.Collections.Generic;
using System.Resources;

namespace REX.Common
{
  static class REXResources
  {
    public static void AddResourceManager(ResourceManager Resource)
    {
      Resources.Add(Resource);
    }

    /// <summary>
    /// The first non-empty string wins, in the order the managers were added; managers that throw
    /// are skipped, and with none registered the result is empty.
    /// </summary>
    public static string GetText(string Name)
    {
      string ret = "";
      foreach (ResourceManager rm in Resources)
      {
        try
        {
          ret = rm.GetString(Name);
          if (ret != "" && ret != null)
            return ret;
        }
        catch (Exception) {}
      }
      return ret;
    }

    private static List<ResourceManager> Resources = new List<ResourceManager>();
  }
}
