namespace Core.Const
{
    /// <summary>
    /// Names the assembly gives itself: its title and the XAML namespaces it maps.
    /// </summary>
    public static class AppConstants
    {
        public const string DisplayName = "Wooden Construction";
        public const string DefaultNamespace = "REX.WoodenConstruction";
        public const string XMLNamespace = "REX.WoodenConstruction.Resources.Dialogs";
        public const string DefaultXMLPrefix = "wc";
    }
}
