// Stand-in for Prism.Forms (not served here): maps the XAML namespace http://prismlibrary.com to the Prism namespaces used in XAML.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.DryIoc")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Navigation.Xaml")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Regions")]
