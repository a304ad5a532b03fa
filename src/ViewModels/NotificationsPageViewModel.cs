using Plugin.FirebasePushNotification;
using Prism.Commands;
using Prism.Navigation;
using MELLERIX.Models;
using MELLERIX.Services;
using System;
using System.Threading.Tasks;

namespace MELLERIX.ViewModels
{
	/// <summary>
	/// Notification settings page: each toggle is saved as a preference and mirrored as a push
	/// topic subscription.
	/// </summary>
	public class NotificationsPageViewModel : BaseViewModel
	{
		private readonly IEssentialsService _essentialsService;

		public NotificationsPageViewModel(IEssentialsService essentialsService, ILoggerService loggerService) : base(loggerService)
		{
			_essentialsService = essentialsService;
		}

		public DelegateCommand<NotificationItem> SetPreferenceCommand { get; }

		private bool _pushNotifications;
		public bool PushNotifications
		{
			get => _pushNotifications;
			set
			{
				// The equality guard stops repeated saves and subscription calls, including when
				// InitializePreferences assigns a stored value equal to the default.
				if (_pushNotifications == value)
					return;

				SetProperty(ref _pushNotifications, value);
				OnPreferenceSet("push_notifications", _pushNotifications);

				// Turning push on also turns on blog and Mellerix alerts, which subscribes their
				// topics; NWS alerts are left as they are.
				if (value)
				{
					SubscribeTopic("general");
					NewBlogPosts = true;
					MellerixAlerts = true;
					return;
				}

				UnsubscribeTopic("general");
				// Turning push off unsubscribes every topic, but the child toggles and their saved
				// preferences keep their values.
				ClearTopics();
			}
		}

		private bool _newBlogPosts;
		public bool NewBlogPosts
		{
			get => _newBlogPosts;
			set
			{
				if (_newBlogPosts == value)
					return;

				SetProperty(ref _newBlogPosts, value);
				OnPreferenceSet("new_blog_notification", _newBlogPosts);

				if (value)
					SubscribeTopic("new_posts");
				else
					UnsubscribeTopic("new_posts");
			}
		}

		private bool _mellerixAlerts;
		public bool MellerixAlerts
		{
			get => _mellerixAlerts;
			set
			{
				if (_mellerixAlerts == value)
					return;

				SetProperty(ref _mellerixAlerts, value);
				OnPreferenceSet("mellerix_notification", _mellerixAlerts);

				if (value)
					SubscribeTopic("mellerix_alerts");
				else
					UnsubscribeTopic("mellerix_alerts");
			}
		}

		private bool _nwsAlerts;
		public bool NwsAlerts
		{
			get => _nwsAlerts;
			set
			{
				if (_nwsAlerts == value)
					return;

				SetProperty(ref _nwsAlerts, value);
				OnPreferenceSet("nws_notification", _nwsAlerts);

				if (value)
					SubscribeTopic("nws_alerts");
				else
					UnsubscribeTopic("nws_alerts");
			}
		}

		public override void Initialize(INavigationParameters parameters)
		{
			base.Initialize(parameters);
			InitializePreferences();
		}

		private void OnPreferenceSet(string key, bool preference)
		{
			if (string.IsNullOrEmpty(key))
				return;

			_essentialsService.SavePreference(key, preference);
			LoggerService.Log("Notification Preference Set", $"{key}:{preference}");
		}

		private void SubscribeTopic(string topic)
		{
			// Topic calls run on a background thread and are not awaited, so failures are not
			// observed here.
			Task.Run(() =>
			{
				CrossFirebasePushNotification.Current.Subscribe(topic);
			});
		}

		private void UnsubscribeTopic(string topic)
		{
			Task.Run(() =>
			{
				CrossFirebasePushNotification.Current.Unsubscribe(topic);
			});
		}

		private void ClearTopics()
		{
			Task.Run(() =>
			{
				CrossFirebasePushNotification.Current.UnsubscribeAll();
			});

			LoggerService.Log("Notification Preference Set", "all:false");
		}

		/// <summary>
		/// PushNotifications is applied first; when true it switches the child toggles on before
		/// their own stored values are applied, so a stored false then unsubscribes again. Every
		/// preference defaults to true.
		/// </summary>
		private void InitializePreferences()
		{
			PushNotifications = (bool)_essentialsService.GetPreference("push_notifications", true);
			NewBlogPosts = (bool)_essentialsService.GetPreference("new_blog_notification", true);
			MellerixAlerts = (bool)_essentialsService.GetPreference("mellerix_notification", true);
			NwsAlerts = (bool)_essentialsService.GetPreference("nws_notification", true);
		}
	}
}
