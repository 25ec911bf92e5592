/*
 * Keeps UI resources and tracking settings in step with the global settings returned by the
 * settings gateway. A reload starts when the current user account changes to one with an
 * authorized account, and when HandleGlobalSettingsChanged receives a GlobalSettingsChanged
 * message. Loading runs on a thread-pool task: the gateway fetches all settings, then
 * ApplyNewGlobalSettings writes four resource keys and rebuilds TrackingSettings under a lock.
 * TrackingSettings stays null until the first load completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using CYLATRO.Data.Contracts.Gateways.Environment;
using CYLATRO.Data.Contracts.TransferObjects.Environment;
using CYLATRO.Infrastructure.EventAggregation;
using CYLATRO.Wawi.Contracts.Account;
using CYLATRO.Wawi.Contracts.Environment;
using CYLATRO.Wawi.Contracts.Messaging.Messages;
using CYLATRO.Wawi.Contracts.Services;

namespace CYLATRO.Wawi.Account
{
	internal sealed class WawiEnvironment : IWawiEnvironment
	{
		private readonly IUserAccountService userAccountService;
		private readonly ISettingsDataGateway settingsDataGateway;
		private readonly IEventAggregator eventAggregator;
		private readonly IResourceService resourceService;
		/// <summary>
		/// Serializes ApplyNewGlobalSettings, so overlapping reloads cannot interleave their
		/// resource writes or the TrackingSettings replacement.
		/// </summary>
		private readonly object globalSettingLockObject;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WawiEnvironment(IUserAccountService userAccountService, ISettingsDataGateway settingsDataGateway, IEventAggregator eventAggregator, IResourceService resourceService)
		{
			this.globalSettingLockObject = new object();
			this.userAccountService = userAccountService;
			this.settingsDataGateway = settingsDataGateway;
			this.eventAggregator = eventAggregator;
			this.resourceService = resourceService;

			this.eventAggregator.Register(this);

			this.userAccountService.CurrentUserAccountChanged += UserAccountServiceOnCurrentUserAccountChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UserAccountServiceOnCurrentUserAccountChanged(object sender, UserProfileEventArgs e)
		{
			// A change with no authorized account leaves the previously applied resources and
			// settings in place. The returned task is not awaited, so this handler returns before
			// loading finishes.
			if (e.AuthorizedUserAccount != null)
			{
				LoadGlobalSettings();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal async void HandleGlobalSettingsChanged(GlobalSettingsChanged message)
		{
			// Awaiting the task rethrows any exception from the gateway or from applying settings
			// here. Because the method is async void, its caller cannot await completion.
			await this.LoadGlobalSettings();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Task LoadGlobalSettings()
		{
			// Each call starts a separate task, so concurrent reloads are ordered only by the lock
			// inside ApplyNewGlobalSettings.
			return Task.Run(LoadGlobalSettingsAsync);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyNewGlobalSettings(List<GlobalSettingDto> globalSettings)
		{
			lock (this.globalSettingLockObject)
			{
				// Names are matched exactly and case-sensitively. FirstOrDefault takes the first
				// of any duplicates and yields null when a name is absent, and every Apply method
				// below handles null.
				ApplyUseBackDrops(globalSettings.FirstOrDefault(setting => setting.GlobalSettingKey.SettingName == "UseBackDrops"));

				ApplyAutoUpdateInterval(globalSettings.FirstOrDefault(setting => setting.GlobalSettingKey.SettingName == "AutoUpdatePluginInternal"));

				ApplyIconSize(globalSettings.FirstOrDefault(setting => setting.GlobalSettingKey.SettingName == "IconSizeIntKey"));

				ApplyTechPreviewIcon(globalSettings.FirstOrDefault(setting => setting.GlobalSettingKey.SettingName == "IsTechPreview"));

				ApplyTrackingSettings(globalSettings);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyTechPreviewIcon(GlobalSettingDto globalSettingDto)
		{
			if (globalSettingDto == null)
			{
				return;
			}

			// Only the exact string "1" enables the preview icon; any other value, such as "true",
			// leaves resources untouched.
			var showTechPreview = globalSettingDto.SettingValue == "1";

			if (showTechPreview)
			{
				var fileUri = new Uri("CYLATRO.UserInterface.TechPreviewIcon.xaml", UriKind.Relative);
				// Removing before adding keeps a single copy of the dictionary when this runs on
				// repeated reloads.
				this.resourceService.RemoveResource(fileUri);
				this.resourceService.AddResource(fileUri);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyAutoUpdateInterval(GlobalSettingDto globalSettingDto)
		{
			// The fallback is 100 ms when the setting is missing or unparsable. For example, "250"
			// yields a 250 ms Duration, while "abc" yields 100 ms.
			var defaultTimeInMs = 100;

			if (globalSettingDto != null)
			{
				if (int.TryParse(globalSettingDto.SettingValue, out var currentDurationInMs))
				{
					defaultTimeInMs = currentDurationInMs;
				}
			}

			var duration = new Duration(new TimeSpan(0, 0, 0, 0, defaultTimeInMs));

			// The key is replaced if present and added otherwise, so repeated reloads update it
			// rather than adding it twice.
			var alreadyExits = this.resourceService.TryFindResource("AutoUpdateIntervalKey");

			if (alreadyExits != null)
			{
				this.resourceService.ReplaceResource("AutoUpdateIntervalKey", duration);
			}
			else
			{
				this.resourceService.AddResource("AutoUpdateIntervalKey", duration);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyTrackingSettings(List<GlobalSettingDto> globalSettingDtos)
		{
			var updateAmountSetting = globalSettingDtos.FirstOrDefault(setting => setting.GlobalSettingKey.SettingName == "TrackingUpdateAmount");
			var minAgeToUpdateSetting = globalSettingDtos.FirstOrDefault(setting => setting.GlobalSettingKey.SettingName == "TrackingMinAgeToUpdate");
			var maxAgeToUpdateSetting = globalSettingDtos.FirstOrDefault(setting => setting.GlobalSettingKey.SettingName == "TrackingMaxAgeToUpdate");
			var endpointSetting = globalSettingDtos.FirstOrDefault(setting => setting.GlobalSettingKey.SettingName == "TrackingEndpoint");
			var enabledSetting = globalSettingDtos.FirstOrDefault(setting => setting.GlobalSettingKey.SettingName == "TrackingEnabled");

			// The defaults are 5, 2, 60, an empty endpoint and disabled. Each integer is
			// overridden only when its setting exists and parses; for example, "x" for
			// TrackingMaxAgeToUpdate keeps 60.
			var updateAmountValue = 5;
			var minAgeToUpdateValue = 2;
			var maxAgeToUpdateValue = 60;
			var endpointValue = string.Empty;
			var enabledValue = false;

			if (updateAmountSetting != null && int.TryParse(updateAmountSetting.SettingValue, out var parsedUpdateAmount))
			{
				updateAmountValue = parsedUpdateAmount;
			}

			if (minAgeToUpdateSetting != null && int.TryParse(minAgeToUpdateSetting.SettingValue, out var parsedMinAge))
			{
				minAgeToUpdateValue = parsedMinAge;
			}

			if (maxAgeToUpdateSetting != null && int.TryParse(maxAgeToUpdateSetting.SettingValue, out var parsedMaxAge))
			{
				maxAgeToUpdateValue = parsedMaxAge;
			}

			if (endpointSetting != null)
			{
				// The endpoint is taken verbatim, so an empty stored value replaces nothing
				// meaningful.
				endpointValue = endpointSetting.SettingValue;
			}

			if (enabledSetting != null)
			{
				enabledValue = enabledSetting.SettingValue == "1";
			}

			// Swapping in one new object means readers see either the whole old set or the whole
			// new set, never a mix of values.
			this.TrackingSettings = new TrackingSettings(updateAmountValue, minAgeToUpdateValue, maxAgeToUpdateValue, endpointValue, enabledValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyIconSize(GlobalSettingDto globalSettingDto)
		{
			// The value defaults to false and becomes true only for "1", using the same
			// find-then-replace-or-add pattern.
			var istLargeIconSet = false;

			if (globalSettingDto != null)
			{
				istLargeIconSet = globalSettingDto.SettingValue == "1";
			}

			var alreadyExits = this.resourceService.TryFindResource("IsLargeIconSizeSetKey");

			if (alreadyExits != null)
			{
				this.resourceService.ReplaceResource("IsLargeIconSizeSetKey", istLargeIconSet);
			}
			else
			{
				this.resourceService.AddResource("IsLargeIconSizeSetKey", istLargeIconSet);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyUseBackDrops(GlobalSettingDto globalSettingDto)
		{
			// The value is false unless the stored setting is exactly "1".
			var useBackDrops = false;

			if (globalSettingDto != null)
			{
				useBackDrops = globalSettingDto.SettingValue == "1";
			}

			var alreadyExits = this.resourceService.TryFindResource("BackDropsVisibilityKey");

			if (alreadyExits != null)
			{
				this.resourceService.ReplaceResource("BackDropsVisibilityKey", useBackDrops);
			}
			else
			{
				this.resourceService.AddResource("BackDropsVisibilityKey", useBackDrops);
			}
		}

		/// <summary>
		/// This property is only assigned inside the lock, by ApplyTrackingSettings.
		/// </summary>
		public ITrackingSettings TrackingSettings
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadGlobalSettingsAsync()
		{
			// The fetch happens outside the lock, so two loads may fetch concurrently and then
			// apply in either order.
			var globalSettings = this.settingsDataGateway.GetAllGlobalSettings();
			ApplyNewGlobalSettings(globalSettings);
		}
	}
}
