using System.Windows;

// 汎用リソース ディクショナリ (Themes/Generic.xaml) はこのアセンブリに置かれています
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
