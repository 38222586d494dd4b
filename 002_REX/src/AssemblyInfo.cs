using System;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Markup;


[assembly: CLSCompliant(true)]
[assembly: AssemblyTitle(Core.Const.AppConstants.DisplayName)]
[assembly: AssemblyDescription(Core.Const.AppConstants.DisplayName)]
[assembly: AssemblyDefaultAlias(Core.Const.AppConstants.DisplayName)]
[assembly: ComVisible(false)]
[assembly: XmlnsDefinition(Core.Const.AppConstants.DefaultNamespace, Core.Const.AppConstants.DefaultNamespace)]
[assembly: XmlnsDefinition(Core.Const.AppConstants.XMLNamespace, Core.Const.AppConstants.XMLNamespace)]
[assembly: XmlnsPrefix(Core.Const.AppConstants.DefaultNamespace, Core.Const.AppConstants.DefaultXMLPrefix)]

[assembly: AssemblyVersion("2.0.1.0")]
[assembly: AssemblyFileVersion("2.0.1.0")]
[assembly: NeutralResourcesLanguage("en-US")]
