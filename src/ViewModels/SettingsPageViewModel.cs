/*
 * Builds the choices for how long to keep posts as a map from label to days. The map starts with a
 * default entry of 0 days, adds entries parsed from a fixed option string, is cached on the
 * device, and then selects the label whose days match the saved preference. Choosing a label saves
 * its day count back as the preference.
 */
using System.Collections.Generic;
using System.Linq;
using Prism.Navigation;
using MELLERIX.Localization;
using MELLERIX.Services;

namespace MELLERIX.ViewModels
{
	public class SettingsPageViewModel : BaseViewModel
	{
		/// <summary>
		/// Zero days stands for the default choice, both in the options map and as the fallback
		/// preference value.
		/// </summary>
		private static readonly int _keepPostsDefault = 0;

		private readonly IEssentialsService _essentialsService;
		private readonly ILocationProvider _locationProvider;
		private readonly INavigationService _navigationService;
		private readonly ICacheService _cacheService;

		private IDictionary<string, int> keepPostForOptions;
		public IDictionary<string, int> KeepPostForOptions
		{
			get => keepPostForOptions;
			set => SetProperty(ref keepPostForOptions, value);
		}

		private string appVersion;
		private string keepPostForValue;

		public string KeepPostsForValue
		{
			get => keepPostForValue;
			set
			{
				this.SetProperty(ref keepPostForValue, value);
				// The value must be a key of KeepPostForOptions, so the map has to be built before
				// this setter runs.
				_essentialsService.SavePreference("keep_posts_for_key", KeepPostForOptions[value]);
			}
		}

		public string AppVersion
		{
			get => appVersion;
			set => SetProperty(ref appVersion, value);
		}

		public SettingsPageViewModel(
		IEssentialsService essentialsService,
		ILocationProvider locationProvider,
		INavigationService navigationService,
		ICacheService cacheService,
		ILoggerService loggerService)
		: base(loggerService)
		{
			_essentialsService = essentialsService;
			_locationProvider = locationProvider;
			_navigationService = navigationService;
			_cacheService = cacheService;
		}

		public override void Initialize(INavigationParameters parameters)
		{
			base.Initialize(parameters);
			AppVersion = _essentialsService.AppVersion;
			GetKeepPostForOptions();
		}

		private void GetKeepPostForOptions()
		{
			// A cached map is shown first, but it is always replaced by the map rebuilt below.
			if (_cacheService.Device.Exists("keep_post_days_options"))
			{
				// HACK: Fixes IndexOutOfRange for Xamarin Bug.
				KeepPostForOptions = _cacheService.Device.GetObject<IDictionary<string, int>>("keep_post_days_options");
			}

			var optionsString = "“{7,14}”";
			// Substring drops the first and last characters (the quote marks), and Trim strips the
			// braces, leaving "7,14". Split then yields "7" and "14", which become the one-week
			// and two-week entries.
			var options = optionsString.Substring(1, optionsString.Length - 2).Trim('{', '[', ']', '}').Split(',');
			var temp = new Dictionary<string, int>
			{
				{ en_us.Default, _keepPostsDefault },
			};

			foreach (var option in options)
			{
				// Pieces that are not integers are skipped. Two values that give the same label
				// would make Add throw.
				if (int.TryParse(option, out int days))
				{
					temp.Add(GetDurationText(days), days);
				}
			}

			KeepPostForOptions = new Dictionary<string, int>(temp);

			// HACK: Fixes IndexOutOfRange for Xamarin Bug.
			_cacheService.Device.AddOrUpdateValue("keep_post_days_options", KeepPostForOptions);

			// A missing preference falls back to 0, which selects the default label.
			var value = (int)_essentialsService.GetPreference("keep_posts_for_key", _keepPostsDefault);
			KeepPostsForValue = KeepPostForOptions.FirstOrDefault(kv => kv.Value == value).Key;
		}

		/// <summary>
		/// Converts days to a label: 0 gives the default label and 999 the forever label. Any other
		/// value becomes whole weeks by integer division, so 7 gives "1" with the singular word, 14
		/// gives "2" with the plural, and 10 also gives one week.
		/// </summary>
		private string GetDurationText(int days)
		{
			if (days == _keepPostsDefault)
			{
				return en_us.Default;
			}

			if (days == 999)
			{
				return en_us.Forever;
			}

			var weeks = days / 7;
			if (weeks == 1)
			{
				return $"{weeks} {en_us.Week}";
			}

			return $"{weeks} {en_us.Weeks}";
		}
	}
}
