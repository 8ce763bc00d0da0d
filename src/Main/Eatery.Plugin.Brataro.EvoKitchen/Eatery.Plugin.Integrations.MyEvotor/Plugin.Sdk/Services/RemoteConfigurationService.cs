/*
 * Keeps one settings object per type T on a remote configuration server at config/{type name}. The
 * server address comes from the RemoteConfigurationServer app setting in this assembly's .config
 * file. Load returns a new T on 404 and throws on any other failure. Save PUTs the object as JSON
 * and throws if that fails.
 */
using System.Configuration;
using System.Net;
using RestSharp;

namespace Plugin.Sdk.Services
{
    /// <summary>
    /// Настройки плагина в удалённом хранилище конфигураций
    /// </summary>
    public class RemoteConfigurationService<T> where T : new()
    {
        private readonly RestClient _client = new RestClient(ConfigurationManager
            .OpenExeConfiguration(typeof(RemoteConfigurationService<T>).Assembly.Location)
            .AppSettings.Settings["RemoteConfigurationServer"].Value);

        /// <summary>
        /// Сохранённые настройки, или новые, если ничего не сохранено
        /// </summary>
        public T Load()
        {
            var response = _client.Execute<T>(Request(Method.GET));
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return new T();
            }

            response.EnsureSuccess();
            return response.Data;
        }

        public void Save(T config) => _client.Execute(Request(Method.PUT).AddJsonBody(config)).EnsureSuccess();

        private static IRestRequest Request(Method method) => new RestRequest("config/" + typeof(T).Name, method);
    }
}
