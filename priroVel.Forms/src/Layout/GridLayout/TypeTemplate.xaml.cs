using Xamarin.Forms.Xaml;

// TypeTemplate (TypeTemplate.cs) is not partial and loads this XAML itself, so the XAML has no
// x:Class and XamlG ties it to no type. This ties the embedded resource to TypeTemplate, so that
// LoadFromXaml(typeof(TypeTemplate)) finds it.
[assembly: XamlResourceId("priroVel.Forms.src.Layout.GridLayout.TypeTemplate.xaml", "src/Layout/GridLayout/TypeTemplate.xaml", typeof(priroVel.Forms.TypeTemplate))]
