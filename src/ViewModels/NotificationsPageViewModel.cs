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
		private Task _topicCalls = Task.CompletedTask;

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
				// topics; NWS alerts are left as they are. Toggles already on get their topics back,
				// as turning push off cleared them.
				if (value)
				{
					SubscribeTopic("general");
					if (NewBlogPosts)
						SubscribeTopic("new_posts");
					if (MellerixAlerts)
						SubscribeTopic("mellerix_alerts");
					if (NwsAlerts)
						SubscribeTopic("nws_alerts");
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

				if (value && PushNotifications)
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

				if (value && PushNotifications)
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

				if (value && PushNotifications)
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
			// Topic calls run in order on a background thread and are not awaited, so failures are
			// not observed here.
			_topicCalls = _topicCalls.ContinueWith(_ =>
			{
				CrossFirebasePushNotification.Current.Subscribe(topic);
			});
		}

		private void UnsubscribeTopic(string topic)
		{
			_topicCalls = _topicCalls.ContinueWith(_ =>
			{
				CrossFirebasePushNotification.Current.Unsubscribe(topic);
			});
		}

		private void ClearTopics()
		{
			_topicCalls = _topicCalls.ContinueWith(_ =>
			{
				CrossFirebasePushNotification.Current.UnsubscribeAll();
			});

			LoggerService.Log("Notification Preference Set", "all:false");
		}

		/// <summary>
		/// All stored values are read before any is applied. PushNotifications is applied first; when true it
		/// switches the child toggles on before their own stored values are applied, so a stored
		/// false then unsubscribes again. A child's topic is subscribed only while push is on. Every
		/// preference defaults to true.
		/// </summary>
		private void InitializePreferences()
		{
			var newBlogPosts = (bool)_essentialsService.GetPreference("new_blog_notification", true);
			var mellerixAlerts = (bool)_essentialsService.GetPreference("mellerix_notification", true);
			var nwsAlerts = (bool)_essentialsService.GetPreference("nws_notification", true);
			PushNotifications = (bool)_essentialsService.GetPreference("push_notifications", true);
			NewBlogPosts = newBlogPosts;
			MellerixAlerts = mellerixAlerts;
			NwsAlerts = nwsAlerts;
		}
	}
}
