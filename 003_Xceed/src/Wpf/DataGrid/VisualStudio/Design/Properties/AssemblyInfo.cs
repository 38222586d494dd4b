using System.Reflection;
using System.Windows;

// The version the pack URIs of this assembly name: 3.1 and the build number.
[assembly: AssemblyVersion( "3.1" + _XceedVersionInfoCommon.Build )]

// Themes/Generic.xaml of this assembly holds the default style of ColorsComboBox.
[assembly: ThemeInfo( ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly )]
