/*
 * Queries and changes the state of one point in the EvoKitchen cloud over REST. The server address
 * and point token are fixed from the config when the client is built, so each instance serves one
 * point. Every call returns the RestSharp response unchecked, leaving callers to decide what a
 * failure means.
 */
using System.Globalization;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models;
using RestSharp;

namespace Clients.EvoKitchen
{
    public class ControlClient : IControlClient
    {
        private readonly RestClient _client;
        private readonly string _token;

        public ControlClient(EvoKitchenConfig evoKitchenConfig)
        {
            _client = new RestClient(evoKitchenConfig.Server);
            _token = evoKitchenConfig.Token;
        }

        public IRestResponse<PointStatusModel> GetStatus() =>
            _client.Execute<PointStatusModel>(PointRequest("status", Method.GET));

        public IRestResponse Pause(int minutes) =>
            _client.Execute(PointRequest("pause").AddQueryParameter("minutes", minutes.ToString()));

        public IRestResponse Resume() => _client.Execute(PointRequest("resume"));

        /// <summary>
        /// The ratio is written with the invariant culture, so 1.5 goes out as "1.5" even where the
        /// local decimal separator is a comma.
        /// </summary>
        public IRestResponse Boost(int minutes, float ratio) =>
            _client.Execute(PointRequest("boost").AddQueryParameter("minutes", minutes.ToString())
                .AddQueryParameter("ratio", ratio.ToString(CultureInfo.InvariantCulture)));

        public IRestResponse UnBoost() => _client.Execute(PointRequest("unboost"));

        /// <summary>
        /// Builds every path as points/{token}/{action} and posts unless told otherwise; only
        /// GetStatus passes GET.
        /// </summary>
        private IRestRequest PointRequest(string action, Method method = Method.POST) =>
            new RestRequest("points/{token}/" + action, method).AddUrlSegment("token", _token);
    }
}
