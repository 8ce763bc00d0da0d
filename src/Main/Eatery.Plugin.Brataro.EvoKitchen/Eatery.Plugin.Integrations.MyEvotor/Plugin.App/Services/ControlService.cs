/*
 * Lets the UI control the point named in the saved settings. Each call loads the current
 * configuration from the remote store and makes a fresh client from it through the factory, so a
 * changed server or token takes effect on the next call. Commands turn a failed response into a
 * WebException, while a status read maps a missing or unrecognised reply to Unknown.
 */
using System;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models;
using Plugin.App.Enums;
using Plugin.App.Interfaces;
using Plugin.Sdk.Services;

namespace Plugin.App.Services
{
    public class ControlService : IControlService
    {
        private readonly RemoteConfigurationService<EvoKitchenConfig> _configurationService;
        private readonly Func<EvoKitchenConfig, IControlClient> _controlClientFactory;

        public ControlService(RemoteConfigurationService<EvoKitchenConfig> configurationService,
            Func<EvoKitchenConfig, IControlClient> controlClientFactory)
        {
            _configurationService = configurationService;
            _controlClientFactory = controlClientFactory;
        }

        private IControlClient Client => _controlClientFactory(_configurationService.Load());

        public (PointStatus status, int duration, float ratio) GetStatus()
        {
            var status = Client.GetStatus().Data;
            // A null body, or a status string that is not exactly a member name (the parse is
            // case-sensitive), gives (Unknown, 0, 0).
            return status != null && Enum.TryParse(status.Status, out PointStatus pointStatus)
                ? (pointStatus, status.Duration, status.Ratio)
                : (PointStatus.Unknown, 0, 0f);
        }

        public void SetPause(int minutes) => Client.Pause(minutes).EnsureSuccess();

        public void SetBoost(int minutes, float ratio) => Client.Boost(minutes, ratio).EnsureSuccess();

        public void SetResume() => Client.Resume().EnsureSuccess();

        public void SetUnBoost() => Client.UnBoost().EnsureSuccess();
    }
}
