/*
 * Lists the libraries the app uses as a fixed array of names for the software page. The array is
 * assigned in Initialize rather than in the constructor, so Software stays null until navigation
 * initializes the view model, and then raises a change notification through SetProperty.
 */
using Prism.Navigation;

namespace MELLERIX.ViewModels
{
	public class SoftwarePageViewModel : BaseViewModel
	{
		private string[] software;
		public string[] Software
		{
			get => software;
			set => SetProperty(ref software, value);
		}

		public SoftwarePageViewModel(MELLERIX.Services.ILoggerService loggerService)
			: base(loggerService)
		{
		}

		public override void Initialize(INavigationParameters parameters)
		{
			base.Initialize(parameters);
			Software = new string[]
			{
				"Xamarin.Forms",
				"Xamarin.Forms.Map",
				"Xamarin.Essentials",
				"Xamarin.CommunityToolkit",
				"Xamarin.Forms.PancakeView",
				"IntelliAbb.Xamarin.Controls",
				"Prism.Forms",
				"Prism.Forms.Regions",
				"Prism.DryIoc.Forms",
				"Mobile.BuildTools",
				"Polly.NET",
				"Sqlite.NET",
				"NewtonSoft.Json",
				"HtmlAgilityPack",
				"Microsoft AppCenter",
				"HttpTracer",
			};
		}
	}
}
