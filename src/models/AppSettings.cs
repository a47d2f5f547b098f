using System.Threading.Tasks;
using dorlaro.apiclient;
using Newtonsoft.Json;

namespace dorlaro.models
{
    public static class AppSettings
    {
        static string _Json;
        static Configuration _Configuration;

        /// <summary>
        /// The configuration kept in Settings.LastConfiguration, read from the site when there is
        /// none or when forceReload asks for it. Null when the site cannot be reached.
        /// </summary>
        public static Configuration GetConfiguration(bool forceReload = false)
        {
            string json = Helpers.Settings.LastConfiguration;
            if (forceReload || string.IsNullOrWhiteSpace(json))
            {
                var configuration = Task.Run(() => new PwbApiService().GetConfigurationAsync()).Result;
                if (configuration == null)
                    return null;
                json = JsonConvert.SerializeObject(configuration);
                Helpers.Settings.LastConfiguration = json;
                _Json = json;
                _Configuration = configuration;
            }
            else if (json != _Json)
            {
                var configuration = JsonConvert.DeserializeObject<Configuration>(json);
                configuration?.Check();
                _Json = json;
                _Configuration = configuration;
            }
            return _Configuration;
        }
    }
}
