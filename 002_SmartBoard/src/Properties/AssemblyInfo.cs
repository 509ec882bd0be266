using System.Windows;

// The generic resource dictionary (Themes/Generic.xaml) is in this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
