using Prism;
using Prism.DryIoc;
using Xamarin.Forms;
using MELLERIX.Views;
using MELLERIX.Services;
using MELLERIX.ViewModels;
using MELLERIX.Business;
using MELLERIX.Localization;
using MELLERIX.Helper;
using Prism.Ioc;
using MELLERIX.Modules;

namespace MELLERIX
{
    public partial class App : PrismApplication
    {
    }
}
