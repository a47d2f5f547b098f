/*
 * A switch tied to one of two app settings, which writes its toggled state back into the shared
 * settings helper.
 */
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

        /// <summary>
        /// The default is Unknown, for which a toggle writes nothing. One-way binding means the
        /// switch never pushes its Setting back to the binding source.
        /// </summary>
        public static readonly BindableProperty SettingProperty =
          BindableProperty.Create("Setting", typeof(Settings), typeof(SettingsSwitch), Settings.Unknown, BindingMode.OneWay, null);

        public Settings Setting
        {
            get { return (Settings)GetValue(SettingProperty); }
            set { SetValue(SettingProperty, value); }
        }

        /// <summary>
        /// A toggle writes its value to the setting the switch shows, when that value changes it.
        /// </summary>
        public SettingsSwitch()
        {
            Toggled += (sender, e) =>
            {
                // The inequality check skips writing a value that the setting already holds.
                if (Setting == Settings.Notification && Helpers.Settings.NotificationEnabled != e.Value)
                    Helpers.Settings.NotificationEnabled = e.Value;
                else if (Setting == Settings.TouchId && Helpers.Settings.TouchIDEnabled != e.Value)
                    Helpers.Settings.TouchIDEnabled = e.Value;
            };
        }
    }
}
