// Stand-in for the shared resources library's UI strings (ResourcesCore.CommonStrings), read from CommonStrings.resx.
using System.Globalization;
using System.Resources;

namespace ResourcesCore
{
    public static class CommonStrings
    {
        public static ResourceManager ResourceManager { get; } = new ResourceManager("ResourcesCore.CommonStrings", typeof(CommonStrings).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string AddCollar => ResourceManager.GetString("AddCollar", Culture);
        public static string AddGirder => ResourceManager.GetString("AddGirder", Culture);
        public static string AddOpenings => ResourceManager.GetString("AddOpenings", Culture);
        public static string AreUSure2DeleteSelectedRafters => ResourceManager.GetString("AreUSure2DeleteSelectedRafters", Culture);
        public static string Collars => ResourceManager.GetString("Collars", Culture);
        public static string Error => ResourceManager.GetString("Error", Culture);
        public static string Girders => ResourceManager.GetString("Girders", Culture);
        public static string HipValleys => ResourceManager.GetString("HipValleys", Culture);
        public static string IncorrectData => ResourceManager.GetString("IncorrectData", Culture);
        public static string MilimetersUnit => ResourceManager.GetString("MilimetersUnit", Culture);
        public static string ModifyOpenings => ResourceManager.GetString("ModifyOpenings", Culture);
        public static string MultipleSelection => ResourceManager.GetString("MultipleSelection", Culture);
        public static string Openings => ResourceManager.GetString("Openings", Culture);
        public static string PositionOutOfRange => ResourceManager.GetString("PositionOutOfRange", Culture);
        public static string REXName => ResourceManager.GetString("REXName", Culture);
        public static string RafterName => ResourceManager.GetString("RafterName", Culture);
        public static string Rafters => ResourceManager.GetString("Rafters", Culture);
        public static string RemoveCollars => ResourceManager.GetString("RemoveCollars", Culture);
        public static string RemoveGirders => ResourceManager.GetString("RemoveGirders", Culture);
        public static string Ridges => ResourceManager.GetString("Ridges", Culture);
        public static string SelectElementsInGridToRemoveThem => ResourceManager.GetString("SelectElementsInGridToRemoveThem", Culture);
        public static string SelectOneRoof => ResourceManager.GetString("SelectOneRoof", Culture);
        public static string SelectionEmpty => ResourceManager.GetString("SelectionEmpty", Culture);
        public static string UnsuportedRoofCaption => ResourceManager.GetString("UnsuportedRoofCaption", Culture);
        public static string UnsupportedRoof => ResourceManager.GetString("UnsupportedRoof", Culture);
        public static string ValueCannotBeGreaterThan => ResourceManager.GetString("ValueCannotBeGreaterThan", Culture);
        public static string ValueCannotBeLesserThan => ResourceManager.GetString("ValueCannotBeLesserThan", Culture);
        public static string ValueCannotBeNull => ResourceManager.GetString("ValueCannotBeNull", Culture);
        public static string ValueMustBeIncludedIn => ResourceManager.GetString("ValueMustBeIncludedIn", Culture);
    }
}
