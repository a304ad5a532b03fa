// Stand-in for Prism.Forms (not served here): the {prism:NavigateTo} and {prism:GoBack} XAML commands, which
// navigate with the navigation service of the page holding the element they were set on.
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.DryIoc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Prism.Navigation.Xaml
{
    public abstract class NavigationExtensionBase : BindableObject, IMarkupExtension<ICommand>, ICommand
    {
        private Element _target;

        event EventHandler ICommand.CanExecuteChanged
        {
            add { }
            remove { }
        }

        public ICommand ProvideValue(IServiceProvider serviceProvider)
        {
            _target = (serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget)?.TargetObject as Element;
            return this;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

        /// <summary>
        /// Always true here; Prism's navigation extensions return false while a navigation they
        /// started is still running.
        /// </summary>
        public bool CanExecute(object parameter) => true;

        public async void Execute(object parameter)
        {
            await Navigate(new PageNavigationService(PrismApplication.Instance, PageNavigationService.PageOf(_target)));
        }

        private protected abstract Task<INavigationResult> Navigate(INavigationService navigationService);
    }

    [ContentProperty(nameof(Name))]
    public class NavigateToExtension : NavigationExtensionBase
    {
        public static readonly BindableProperty NameProperty =
            BindableProperty.Create(nameof(Name), typeof(string), typeof(NavigateToExtension));

        public string Name
        {
            get => (string)GetValue(NameProperty);
            set => SetValue(NameProperty, value);
        }

        private protected override Task<INavigationResult> Navigate(INavigationService navigationService)
            => navigationService.NavigateAsync(Name);
    }

    public class GoBackExtension : NavigationExtensionBase
    {
        private protected override Task<INavigationResult> Navigate(INavigationService navigationService)
            => navigationService.GoBackAsync();
    }
}
