using System;
using System.Net;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models;
using Plugin.App.Enums;
using Plugin.App.Interfaces;
using Plugin.Sdk.Services;
using RestSharp;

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
            return status != null && Enum.TryParse(status.Status, out PointStatus pointStatus)
                ? (pointStatus, status.Duration, status.Ratio)
                : (PointStatus.Unknown, 0, 0f);
        }

        public void SetPause(int minutes) => EnsureSuccess(Client.Pause(minutes));

        public void SetBoost(int minutes, float ratio) => EnsureSuccess(Client.Boost(minutes, ratio));

        public void SetResume() => EnsureSuccess(Client.Resume());

        public void SetUnBoost() => EnsureSuccess(Client.UnBoost());

        private static void EnsureSuccess(IRestResponse response)
        {
            if (!response.IsSuccessful)
            {
                throw new WebException(response.ErrorMessage ?? response.StatusDescription, response.ErrorException);
            }
        }
    }
}
