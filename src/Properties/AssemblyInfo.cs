using System.Reflection;
using System.Runtime.CompilerServices;

// the About box of the settings shows the copyright of the program
[assembly: AssemblyCopyright("Copyright (C) Fabrikam")]
[assembly: InternalsVisibleTo("QuickSync.Tests")]
// the firmware cache lies in a folder of the product's name
[assembly: AssemblyProduct(Oblenia.Wording.Branding.UI_G_APPNAME)]
