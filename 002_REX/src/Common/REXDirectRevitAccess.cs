/*
 * Fills a context from a Revit external command before the engine is loaded. It first applies the
 * base preset, then stores the command data, the element set and the message. It also adds the
 * product version taken from the executing assembly, the Revit sub-product name, and a metric or
 * inch unit system taken from the active document.
 */
using System;
using System.Reflection;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using REXContext = Autodesk.REX.Common.REXContext;
using REXInterfaceType = Autodesk.REX.Common.REXInterfaceType;
using REXUnitsSystemType = Autodesk.REX.Common.REXUnitsSystemType;

namespace REX.Common
{
    public class REXDirectRevitAccess: REXDirectAccess
    {
        /// <summary>
        /// Case-insensitive and checked in order, so a name that contains both "structure" and
        /// "mep" yields "Structure". An unmatched name yields "". A null name throws.
        /// </summary>
        public static string GetRevitSubName(string VersionName)
        {
            string SoftwareVersion = VersionName.ToLower();
            if (SoftwareVersion.Contains("Structure".ToLower())) return "Structure";
            if (SoftwareVersion.Contains("Architecture".ToLower())) return "Architecture";
            if (SoftwareVersion.Contains("MEP".ToLower())) return "MEP";
            return "";
        }
        public static string GetRevitSubName(Autodesk.Revit.ApplicationServices.Application RevitApp)
        {
            return GetRevitSubName(RevitApp.VersionName);
        }

        /// <summary>
        /// Calls the base preset first, so its engine version and parent are set before the product
        /// fields are added.
        /// </summary>
        public void PresetContext(ref ExternalCommandData commandData, ref string message, ref ElementSet elements, ref REXContext Context)
        {
            PresetContext(ref Context);
            
            Context.Product.Type = REXInterfaceType.InterfaceStandalone;

            Context.Product.Objects.Add("ExternalCommandData", commandData);
            Context.Product.Objects.Add("Elements", elements);
            Context.Product.Data.Add("Message", message);

            Context.Product.VersionName = REXConst.ENG_DedicatedVersionName;

            System.Reflection.AssemblyName assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            
            Context.Product.Data.Add("ProductVersion", assemblyName.Version.Major.ToString() + "." + assemblyName.Version.Minor.ToString());
            Context.Product.Data.Add("REX_ProductSubName", GetRevitSubName(commandData.Application.Application));
            Context.Product.Data.Add("REX_ProductSubNameDefault", "Structure");

            // Any display unit system other than METRIC is treated as inches.
            if (commandData.Application.ActiveUIDocument.Document.DisplayUnitSystem == DisplayUnit.METRIC)
                Context.Control.UnitsSystem = REXUnitsSystemType.UnitsMetric;
            else
                Context.Control.UnitsSystem = REXUnitsSystemType.UnitsInches;

        }
    }
}
