using Plugin.Settings;
using Plugin.Settings.Abstractions;


namespace dorlaro.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static partial class Settings
    {
        #region Setting Variables
        private static readonly ISettings AppSettings = CrossSettings.Current;
        #endregion


        #region App Settings

        private static string _currentsite = null;
        public static string CurrentSite
        {
            get
            {
                if (_currentsite == null)
                    _currentsite = AppSettings.GetValueOrDefault(nameof(CurrentSite), GlobalConfig.DefaultSite);
                return _currentsite;
            }
            set
            {
                _currentsite = value;
                AppSettings.AddOrUpdateValue(nameof(CurrentSite), value);
            }
        }

     
        #endregion
    }

}
