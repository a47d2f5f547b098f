/*
 * Looks up configuration values and per-language site URLs in an XML resource embedded in the
 * assembly. The resource is parsed on the first lookup. For siteurl, GetValue prefers the langs
 * entry whose iso matches the device culture name in lower case. It then falls back to the
 * top-level element, and finally to the caller's default. Missing or malformed parts of the XML
 * are skipped rather than failing the lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using dorlaro.Helpers;
using dorlaro.services;
using Xamarin.Forms;

namespace dorlaro
{
    /// <summary>
    /// The configuration is read from the embedded resource dorlaro.config.xml once per process.
    /// The static cache is shared by all instances.
    /// </summary>
    public class AppConfig
    {
        /// <summary>
        /// Each name here is read from a child element of the config root with the same name, so a
        /// new key needs only a matching element.
        /// </summary>
        public enum Keys
        {
            siteurl
        }

        /// <summary>
        /// Null until the first load; LoadConfig assigns it before parsing, so later calls do not
        /// load again.
        /// </summary>
        static Dictionary<string, string> _Config = null;
        static List<LangConfig> Langs { get; } = new List<LangConfig>();
        
        

        public string GetValue(Keys key, string defaultValue="")
        {

            return GetValue(key.ToString(), defaultValue);
        }

        private string GetValue(string key, string defaultValue)
        {
            LoadConfig();

            // Example: culture "it-IT" becomes "it-it" and matches an entry whose iso attribute
            // was stored lower-cased as "it-it"; an entry with a blank URL falls through to the
            // plain key.
            if(key== Keys.siteurl.ToString())
            {
                var userlang = DependencyService.Get<ILocalize>().GetCurrentCultureInfo().Name.ToLower();
                var cfg = Langs.FirstOrDefault(x => x.iso == userlang);
                if (cfg != null && !string.IsNullOrWhiteSpace(cfg.url))
                    return cfg.url;
            }

            if (_Config != null && _Config.ContainsKey(key))
                return _Config[key];

            return defaultValue;

        }

        private void LoadConfig()
        {
            if (_Config == null)
            {
                string strNamespace = "dorlaro";

                var file = strNamespace + $".config.xml";


                using (var stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream(file))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        _Config = new Dictionary<string, string>();
                        var xmlString = reader.ReadToEnd();
                        var doc = XDocument.Parse(xmlString);
                        try
                        {
                            // Each child of config/langs becomes a LangConfig. An entry without an
                            // iso attribute makes First throw, and the catch ends the loop while
                            // keeping the entries already added.
                            foreach (var cfgnode in doc.Element("config").Element("langs").Elements())
                            {
                                Langs.Add(new LangConfig() { iso = cfgnode.Attributes().First(x => x.Name == "iso").Value.ToLower(), url = cfgnode.Value });
                                    
                            }

                        }
                        catch 
                        {
                        }


                        // Each key is read in its own try, so a missing element skips only that
                        // key, and GetValue then returns the default.
                        foreach (string s in Enum.GetNames(typeof(Keys)))
                        {
                            try { _Config.Add(s, doc.Element("config").Element(s).Value); }
                            catch 
                            {
                            }
                        }
                        

                    }
                }
            }
        }
    }

    /// <summary>
    /// iso holds the attribute value lower-cased by LoadConfig; url holds the element's text.
    /// </summary>
    public class LangConfig
    {
        public string iso { get; set; }
        public string url { get; set; }


    }

}
