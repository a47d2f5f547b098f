/*
 * Holds the settings of the configuration's three toolbar buttons. Check, run from
 * Configuration.Check, replaces any button the JSON left out with a default whose enabled is
 * false. Each button's getters turn its strings into images and colours through Appearence.ToImage
 * and Appearence.ToColor.
 */
using Xamarin.Forms;

namespace dorlaro.models
{
    public class ToolbarMenuButtons
    {
        public enum ButtonsType { search, share, qrcode }

        public ToolbarButton Search { get; set; }
        public ToolbarButton Share { get; set; }
        public ToolbarButton QrCode { get; set; }

        internal void Check()
        {
            Search = Search ?? new ToolbarButton();
            Share = Share ?? new ToolbarButton();
            QrCode = QrCode ?? new ToolbarButton();
        }

        public class ToolbarButton
        {
            public bool enabled { get; set; }
            public string action { get; set; }
            public bool alwaysOpened { get; set; }
            public string icon { get; set; }
            public string iconActive { get; set; }
            public string backgroundColor { get; set; }
            public string textColor { get; set; }
            public string placeHolderTextColor { get; set; }

            public ImageSource GetIconPreference() { return Appearence.ToImage(icon); }

            /// <summary>
            /// Without an icon of its own, the active state keeps the plain icon.
            /// </summary>
            public ImageSource GetIconActivePreference()
            {
                // For example, a blank iconActive with icon set to a full address makes both
                // getters give an image of that same address. With both blank, both give null.
                return Appearence.ToImage(string.IsNullOrWhiteSpace(iconActive) ? icon : iconActive);
            }

            public Color GetBackgroundColor() { return Appearence.ToColor(backgroundColor); }
            public Color GetTextColor() { return Appearence.ToColor(textColor); }
            public Color GetPlaceHolderTextColor() { return Appearence.ToColor(placeHolderTextColor); }
        }
    }
}
