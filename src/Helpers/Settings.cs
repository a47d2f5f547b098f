using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;


namespace dorlaro.Helpers
{
  
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static partial class Settings
    {
        #region Settings


        #region Touch ID
        public static bool TouchIDEnabled
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>("TouchIDEnabled");
            }
            set
            {            
                AppSettings.AddOrUpdateValue("TouchIDEnabled", value);
            }
        }
    
        #endregion

        #region Notification
        public static bool NotificationEnabled
        {
            get
            {
                return AppSettings.GetValueOrDefault<bool>("NotificationEnabled");
            }
            set
            {
                AppSettings.AddOrUpdateValue("NotificationEnabled", value);
                Console.WriteLine("PWBAPP LOG => Change Notification Settings = {0}", value.ToString());
            }
        }
      
        #endregion


        #endregion
    }
}
