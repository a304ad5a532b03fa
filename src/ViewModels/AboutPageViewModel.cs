/*
 * Exposes an about-page text property that notifies bindings through SetProperty; the constructor
 * only passes the logger to the base view model.
 */
using MELLERIX.Localization;
using MELLERIX.Models;
using Prism.Navigation;
using MELLERIX.Services;

namespace MELLERIX.ViewModels
{
    public class AboutPageViewModel : BaseViewModel
    {
        string _aboutText;

        public string AboutText
        {
            get => _aboutText;
            set => SetProperty(ref _aboutText, value);
        }

        public AboutPageViewModel(ILoggerService loggerService) : base(loggerService)
        {
        }
    }
}
