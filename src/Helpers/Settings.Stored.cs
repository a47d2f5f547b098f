/*
 * Reads and writes the app's persisted preferences through the Plugin.Settings store. Strings and
 * booleans are kept as they are, a list is kept as one comma-joined string, and AutoUser and
 * Cookie objects are kept as JSON, with an empty string standing for null. Some setters do more
 * than store: NotificationEnabled subscribes or unsubscribes notifications, and TouchIDEnabled
 * stores only what the device and configuration allow. Separately, one method asks iOS for
 * tracking authorization and another keeps an answer in Application.Current.Properties under
 * "att".
 */
using System;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using dorlaro.models;
using AppTrackingTransparency;
using Xamarin.Forms;
using dorlaro.services;

namespace dorlaro.Helpers
{
    public static partial class Settings
    {
        /// <summary>
        /// Resets the read-news list, both stored users, the cached configuration and the last
        /// welcome page. CurrentSite, CurrentFirebaseToken, NotificationEnabled, the
        /// AutoAccessEnabled flag and LastSessionId keep their values.
        /// </summary>
        public static void Clear()
        {
            Settings.NewsListRead = null;
            Settings.CurrentAutoUser = null;
            Settings.LoginNativeUser = null;
            Settings.LastConfiguration = null;
            Settings.LastWelcomePage = null;
        }

        public static string CurrentSite
        {
            get { return AppSettings.GetValueOrDefault("CurrentSite", String.Empty); }
            // Null is stored as an empty string, so the getter never returns null.
            set { AppSettings.AddOrUpdateValue("CurrentSite", (value ?? String.Empty)); }
        }
        /// <summary>
        /// Inside this class the bare name AppSettings means this store, so the configuration class
        /// has to be written as models.AppSettings.
        /// </summary>
        static ISettings AppSettings { get { return CrossSettings.Current; } }

        /// <summary>
        /// Empty pieces are dropped on read, so null or an empty list reads back as an empty list;
        /// ["a","b"] is kept as "a,b". An entry that contains a comma comes back as two entries.
        /// </summary>
        public static List<string> NewsListRead
        {
            get { return AppSettings.GetValueOrDefault("NewsListRead", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList(); }
            set { AppSettings.AddOrUpdateValue("NewsListRead", $"{String.Join(",", (value ?? new List<string> { }))}"); }
        }

        public static string CurrentFirebaseToken
        {
            get { return AppSettings.GetValueOrDefault("CurrentFirebaseToken", String.Empty); }
            set { AppSettings.AddOrUpdateValue("CurrentFirebaseToken", (value ?? String.Empty)); }
        }

        /// <summary>
        /// Defaults to true when never set. The setter stores first, then calls Subscribe(false) or
        /// Unscribe on every assignment, even when the value is unchanged.
        /// </summary>
        public static bool NotificationEnabled
        {
            get { return AppSettings.GetValueOrDefault("NotificationEnabled", true); }
            set
            {
                AppSettings.AddOrUpdateValue("NotificationEnabled", value);
                if (value)
                {
                    NotificationService.Current.Subscribe(false);
                }
                else
                {
                    NotificationService.Current.Unscribe();
                }
            }
        }

        /// <summary>
        /// Asks only on iOS, and only when the current configuration turns on app tracking
        /// transparency; everywhere else it returns false at once. The result is true only when the
        /// authorization callback reports Authorized. Any other status, or an exception from the
        /// request, gives false.
        /// </summary>
        public static bool GetAppTrackingStatus()
        {
            bool stato = false;
            bool continua = true;
            if ((models.AppSettings.GetConfiguration(false).appTrackingTrasparency) && Device.RuntimePlatform == "iOS")
            {
                try
                {
                    ATTrackingManager.RequestTrackingAuthorization((status) =>
                    {
                        if (status == ATTrackingManagerAuthorizationStatus.Authorized)
                        {
                            stato = true; continua = false;
                        }
                        else { continua = false; }
                    });
                }
                catch (Exception)
                {
                    continua = false;
                }

                do { /*attendo*/ } while (continua);
            }
            return stato;
        }

        public enum modeATT { save, delete, read };
        /// <summary>
        /// Save and delete return true, read returns the stored flag (false when the key is
        /// absent), and any exception gives false. Delete stores null, and Convert.ToBoolean turns
        /// null into false, so a read after a delete returns false.
        /// </summary>
        public static bool SaveDeleteATTinCookie(modeATT mode, bool isEnabled = false)
        {
            bool statoAtt = false;
            try
            {
                switch (mode)
                {
                    case modeATT.save:
                        Xamarin.Forms.Application.Current.Properties["att"] = isEnabled;
                        statoAtt = true;
                        break;
                    case modeATT.delete:
                        Xamarin.Forms.Application.Current.Properties["att"] = null; 
                        statoAtt = true;
                        break;
                    case modeATT.read:
                        if(Xamarin.Forms.Application.Current.Properties.ContainsKey("att"))
                        {
                            statoAtt = Convert.ToBoolean(Xamarin.Forms.Application.Current.Properties["att"]);
                        }                        
                        break;
                }
            }
            catch (Exception ex) { 
                return false; 
            }
            return statoAtt;
        }

        /// <summary>
        /// The getter needs all three: device Touch ID support, the module active in the
        /// configuration's menu, and the stored flag (default true). The setter stores that same
        /// combination, so asking for true on a device without Touch ID stores false. Any false
        /// also clears CurrentAutoUser.
        /// </summary>
        public static bool TouchIDEnabled
        {
            get { return AutoAccessService.Current.IsAvailableTouchID && models.AppSettings.GetConfiguration(false).menuItems.IsTouchIDModuleActive() && AppSettings.GetValueOrDefault("AutoAccessEnabled", true); }
            set
            {
                bool enabled = value && AutoAccessService.Current.IsAvailableTouchID && models.AppSettings.GetConfiguration(false).menuItems.IsTouchIDModuleActive();
                AppSettings.AddOrUpdateValue("AutoAccessEnabled", enabled);
                if (!enabled) { Settings.CurrentAutoUser = null; }
            }
        }

        /// <summary>
        /// Null is stored as an empty string, and a blank stored value reads back as null.
        /// </summary>
        public static AutoUser CurrentAutoUser
        {
            get
            {
                string valueSerialized = AppSettings.GetValueOrDefault("CurrentAutoUser", "");
                if (!String.IsNullOrWhiteSpace(valueSerialized))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<AutoUser>(valueSerialized);
                }
                return null;
            }
            set
            {
                AppSettings.AddOrUpdateValue("CurrentAutoUser", value == null ? "" : Newtonsoft.Json.JsonConvert.SerializeObject(value));
            }
        }
        /// <summary>
        /// Uses the same JSON scheme as CurrentAutoUser, under its own key.
        /// </summary>
        public static AutoUser LoginNativeUser
        {
            get
            {
                string valueSerialized = AppSettings.GetValueOrDefault("LoginNativeUser", "");
                if (!String.IsNullOrWhiteSpace(valueSerialized))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<AutoUser>(valueSerialized);
                }
                return null;
            }
            set
            {
                AppSettings.AddOrUpdateValue("LoginNativeUser", value == null ? "" : Newtonsoft.Json.JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// A stored value that fails to deserialize reads as null instead of throwing.
        /// </summary>
        public static Cookie LastSessionId
        {
            set
            {
                AppSettings.AddOrUpdateValue("LastSessionId", value == null ? "" : Newtonsoft.Json.JsonConvert.SerializeObject(value));
            }
            get
            {
                try
                {
                    string valueSerialized = AppSettings.GetValueOrDefault("LastSessionId", "");
                    return String.IsNullOrWhiteSpace(valueSerialized) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<Cookie>(valueSerialized);
                }
                catch
                {
                }
                return null;
            }
        }
        public static string LastConfiguration
        {
            get { return AppSettings.GetValueOrDefault("LastConfiguration", String.Empty); }
            /// <summary>
            /// passando null cancelli la saved (usare con cautela)
            /// </summary>
            set
            {
                // Null becomes an empty string, so the getter returns an empty string rather than
                // null.
                if (value is null)
                {
                    AppSettings.AddOrUpdateValue("LastConfiguration", "");
                    return;
                }
                AppSettings.AddOrUpdateValue("LastConfiguration", value);
            }
        }
        public static byte[] LogoSerialized { get; set; } // it is not meant to be saved on device
        /// <summary>
        /// True when the configuration names a welcome page whose lowercased form differs from
        /// LastWelcomePage. A configured "Intro" against a stored "intro" gives false, and a blank
        /// configured page gives false.
        /// </summary>
        public static bool NeedToLoadWelcomePage
        {
            get
            {
                string welcomePage = models.AppSettings.GetConfiguration(false).welcomePage;
                if (String.IsNullOrWhiteSpace(welcomePage)) { return false; }
                if (AppSettings.GetValueOrDefault("LastWelcomePage", String.Empty) != welcomePage.ToLower()) { return true; }
                return false;
            }
        }
        public static string LastWelcomePage
        {
            get { return AppSettings.GetValueOrDefault("LastWelcomePage", String.Empty); }
            // Lowercasing here matches the comparison in NeedToLoadWelcomePage.
            set { AppSettings.AddOrUpdateValue("LastWelcomePage", (String.IsNullOrWhiteSpace(value) ? String.Empty : value.ToLower())); }
        }
    }
}
