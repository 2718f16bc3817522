using System.Reflection;
using System.Runtime.CompilerServices;

// the About box of the settings shows the copyright of the program
[assembly: AssemblyCopyright("Copyright (C) Fabrikam")]
[assembly: InternalsVisibleTo("QuickSync.Tests")]
