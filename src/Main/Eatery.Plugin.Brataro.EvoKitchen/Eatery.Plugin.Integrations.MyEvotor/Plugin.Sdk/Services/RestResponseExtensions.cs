/*
 * Turns a failed RestSharp response into a WebException. The message is the transport error, or
 * else the HTTP status description, and the transport exception becomes the inner exception.
 */
using System.Net;
using RestSharp;

namespace Plugin.Sdk.Services
{
    public static class RestResponseExtensions
    {
        /// <summary>
        /// Бросает WebException, если запрос не удался
        /// </summary>
        public static void EnsureSuccess(this IRestResponse response)
        {
            if (!response.IsSuccessful)
            {
                throw new WebException(response.ErrorMessage ?? response.StatusDescription, response.ErrorException);
            }
        }
    }
}
