/*
 * Holds the site's appearance settings as read from the configuration JSON, and turns them into
 * Xamarin.Forms values only when asked. Each of its seven sections keeps colours as hex strings
 * and icons as addresses. Its Get methods pass these through ToColor or ToImage, so a blank value
 * falls back to Color.Default or to no image. Check must run after the JSON is read: it fills any
 * section the JSON left out, so callers can read every section without null checks.
 */
using System;
using Xamarin.Forms;

namespace dorlaro.models
{
    /// <summary>
    /// The colours and icons of each part of the app, as the site sends them: colours as hex
    /// strings, icons as image addresses.
    /// </summary>
    public class Appearence
    {
        /// <summary>
        /// Each section is null when the JSON lacks it, until Check replaces it with an empty one
        /// whose strings are all null.
        /// </summary>
        public NavPage navpage { get; set; }
        public Toolbar toolbar { get; set; }
        public OffCanvas offcanvas { get; set; }
        public Dashboard dashboard { get; set; }
        public NavBar navbar { get; set; }
        public Page page { get; set; }
        public Maps maps { get; set; }

        /// <summary>
        /// A blank colour gives Color.Default, so the control keeps its own.
        /// </summary>
        internal static Color ToColor(string color)
        {
            // Color.FromHex reads forms such as "#RGB", "#RRGGBB" or "#AARRGGBB"; for example,
            // "#FF0000" gives opaque red. Only blank strings are caught here, so any other text
            // goes to FromHex as it is.
            return string.IsNullOrWhiteSpace(color) ? Color.Default : Color.FromHex(color);
        }

        /// <summary>
        /// A blank address gives no image.
        /// </summary>
        internal static ImageSource ToImage(string url)
        {
            // The one-argument Uri constructor needs an absolute address. A relative one such as
            // "/img/a.png" throws UriFormatException, so only full addresses or blanks are usable
            // here.
            return string.IsNullOrWhiteSpace(url) ? null : ImageSource.FromUri(new Uri(url));
        }

        /// <summary>
        /// Runs from Configuration.Check right after the configuration is read, so code such as
        /// configuration.appearence.navbar never meets a null section. The strings inside a section
        /// can still be null, which the getters turn into Color.Default or a null image.
        /// </summary>
        internal void Check()
        {
            navpage = navpage ?? new NavPage();
            toolbar = toolbar ?? new Toolbar();
            offcanvas = offcanvas ?? new OffCanvas();
            dashboard = dashboard ?? new Dashboard();
            navbar = navbar ?? new NavBar();
            page = page ?? new Page();
            maps = maps ?? new Maps();
        }

        public class NavPage
        {
            public string textColor { get; set; }
            public string backGroundColor { get; set; }

            /// <summary>
            /// The getters convert on every call, so a colour string changed after loading shows up
            /// in the next call.
            /// </summary>
            public Color GetTextColor() { return ToColor(textColor); }
            public Color GetBackGroundColor() { return ToColor(backGroundColor); }
        }

        public class Toolbar
        {
            public enum TitleMode { Title, Logo }

            /// <summary>
            /// When the JSON leaves it out, it stays Title, the enum's zero value. In the same way,
            /// showModeType then stays List.
            /// </summary>
            public TitleMode titleModeEnum { get; set; }
        }

        public class OffCanvas
        {
            public enum ShowMode { List, Buttons }

            public ShowMode showModeType { get; set; }
            public string backGroundColor { get; set; }
            public string itemBackGroundColor { get; set; }
            public string borderColor { get; set; }

            public Color GetBackGroundColor() { return ToColor(backGroundColor); }
            public Color GetItemBackGroundColor() { return ToColor(itemBackGroundColor); }
            public Color GetBorderColor() { return ToColor(borderColor); }
        }

        public class Dashboard
        {
            public bool newsActive { get; set; }
            public string bgColor { get; set; }
            public string buttonBorderColor { get; set; }
            public string buttonBgColor { get; set; }
            public string buttonTextColor { get; set; }
            public string menuBackgroundColor { get; set; }
            public string menuTextColor { get; set; }

            public Color GetBgColor() { return ToColor(bgColor); }
            public Color GetButtonBorderColor() { return ToColor(buttonBorderColor); }
            public Color GetButtonBgColor() { return ToColor(buttonBgColor); }
            public Color GetButtonTextColor() { return ToColor(buttonTextColor); }
            public Color GetMenuBackgroundColor() { return ToColor(menuBackgroundColor); }
            public Color GetMenuTextColor() { return ToColor(menuTextColor); }
        }

        public class NavBar
        {
            public bool isVisible { get; set; }
            public string backGroundColor { get; set; }
            public string imageBgColor { get; set; }
            public string buttonTextSelColor { get; set; }
            public string buttonBgColor { get; set; }
            public string buttonTextColor { get; set; }

            public Color GetBackGroundColor() { return ToColor(backGroundColor); }
            public Color GetImageBgColor() { return ToColor(imageBgColor); }
            public Color GetButtonTextSelColor() { return ToColor(buttonTextSelColor); }
            public Color GetButtonBgColor() { return ToColor(buttonBgColor); }
            public Color GetButtonTextColor() { return ToColor(buttonTextColor); }
        }

        public class Page
        {
            public string backGroundColor { get; set; }
            public string labelBackGroundColor { get; set; }
            public string labelTextColor { get; set; }
            public string labelPlaceHolderTextColor { get; set; }
            public string buttonTextColor { get; set; }
            public string buttonBorderColor { get; set; }
            public string buttonBackGroundColor { get; set; }

            public Color GetBackGroundColor() { return ToColor(backGroundColor); }
            public Color GetLabelBackGroundColor() { return ToColor(labelBackGroundColor); }
            public Color GetLabelTextColor() { return ToColor(labelTextColor); }
            public Color GetLabelPlaceHolderTextColor() { return ToColor(labelPlaceHolderTextColor); }
            public Color GetButtonTextColor() { return ToColor(buttonTextColor); }
            public Color GetButtonBorderColor() { return ToColor(buttonBorderColor); }
            public Color GetButtonBackGroundColor() { return ToColor(buttonBackGroundColor); }
        }

        public class Maps
        {
            /// <summary>
            /// Kept as the site's number and not turned into any map type here; it is 0 when the
            /// JSON leaves it out.
            /// </summary>
            public int mapType { get; set; }
            public string bgColor { get; set; }
            public string storesBgColor { get; set; }
            public string customersBgColor { get; set; }
            public string storesTextColor { get; set; }
            public string customersTextColor { get; set; }
            public string buttonTextColor { get; set; }
            public string buttonBgColor { get; set; }
            /// <summary>
            /// Icon address, read through GetLinkIcon; like every icon here it must be absolute or
            /// blank.
            /// </summary>
            public string linkIcon { get; set; }
            public string customersLinkIcon { get; set; }

            public Color GetBgColor() { return ToColor(bgColor); }
            public Color GetStoresBgColor() { return ToColor(storesBgColor); }
            public Color GetCustomersBgColor() { return ToColor(customersBgColor); }
            public Color GetStoresTextColor() { return ToColor(storesTextColor); }
            public Color GetCustomersTextColor() { return ToColor(customersTextColor); }
            public Color GetButtonTextColor() { return ToColor(buttonTextColor); }
            public Color GetButtonBgColor() { return ToColor(buttonBgColor); }
            /// <summary>
            /// Each call builds a new ImageSource from the address; nothing is kept between calls.
            /// </summary>
            public ImageSource GetLinkIcon() { return ToImage(linkIcon); }
            public ImageSource GetCustomersLinkIcon() { return ToImage(customersLinkIcon); }
        }
    }
}
