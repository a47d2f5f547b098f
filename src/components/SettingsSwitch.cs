using Xamarin.Forms;

namespace dorlaro.components
{
    public class SettingsSwitch : Switch
    {
        public enum Settings
        {
            Unknown = 0,
            TouchId = 1,
            Notification = 2
        }

        public static readonly BindableProperty SettingProperty =
          BindableProperty.Create("Setting", typeof(Settings), typeof(Settings), Settings.Unknown, BindingMode.OneWay, null);

        public Settings Setting
        {
            get { return (Settings)GetValue(SettingProperty); }
            set { SetValue(SettingProperty, value); }
        }
    }
}
