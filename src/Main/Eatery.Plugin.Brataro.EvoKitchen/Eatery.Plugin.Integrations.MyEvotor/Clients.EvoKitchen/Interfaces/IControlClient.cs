/*
 * Contract for reading and changing one cloud point's state; each call hands back the raw response
 * without checking it.
 */
using Clients.EvoKitchen.Models;
using RestSharp;

namespace Clients.EvoKitchen.Interfaces
{
    /// <summary>
    /// Управление точкой в облаке EvoKitchen
    /// </summary>
    public interface IControlClient
    {
        IRestResponse<PointStatusModel> GetStatus();

        IRestResponse Pause(int minutes);

        IRestResponse Resume();

        IRestResponse Boost(int minutes, float ratio);

        IRestResponse UnBoost();
    }
}
