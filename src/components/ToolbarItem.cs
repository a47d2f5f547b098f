/*
 * Defines toolbar items for search, share and QR code, each tagged with a button type so a caller
 * can find an item with Is. Each constructor reads its text from app resources, and its icon and
 * action from the matching menuToolbar entry of the app configuration. SetIcon lets a caller
 * switch between active and inactive icons, and only the search item acts on it.
 */
using dorlaro.models;
using dorlaro.res;
using Xamarin.Forms;

namespace dorlaro.components
{
    public abstract class CustomToolbarItem : ToolbarItem
    {
        public abstract ToolbarMenuButtons.ButtonsType ItemType { get; }

        internal abstract void SetIcon(bool isActive);

        /// <summary>
        /// Filled in by each subclass constructor from that button's action in the configuration.
        /// </summary>
        protected string Action { get; set; }

        public bool Is(ToolbarMenuButtons.ButtonsType itemType)
        {
            return itemType == ItemType;
        }
    }

    public class SearchToolbarItem : CustomToolbarItem
    {
        public override ToolbarMenuButtons.ButtonsType ItemType => ToolbarMenuButtons.ButtonsType.search;

        public SearchToolbarItem() : base()
        {
            Order = ToolbarItemOrder.Primary;
            // Search and share both use priority 0; the QR code item uses 2.
            Priority = 0;
            Text = AppResources.Search_IconText;
            IconImageSource = AppSettings
                .GetConfiguration()
                    .menuToolbar
                        .Search
                            .GetIconPreference();
            Action = AppSettings
                .GetConfiguration()
                    .menuToolbar
                        .Search.action;
        }

        internal override void SetIcon(bool isActive)
        {
            // The configuration is fetched again on each call rather than kept from construction.
            IconImageSource = isActive
                ? AppSettings
                    .GetConfiguration()
                        .menuToolbar
                            .Search
                                .GetIconActivePreference()
                : AppSettings
                    .GetConfiguration()
                        .menuToolbar
                            .Search
                                .GetIconPreference();
        }

    }

    public class ShareToolbarItem : CustomToolbarItem
    {
        public override ToolbarMenuButtons.ButtonsType ItemType => ToolbarMenuButtons.ButtonsType.share;

        public ShareToolbarItem() : base()
        {
            Order = ToolbarItemOrder.Primary;
            Priority = 0;
            Text = AppResources.Share_IconText;
            IconImageSource = AppSettings
                .GetConfiguration()
                    .menuToolbar
                        .Share
                            .GetIconPreference();
            Action = AppSettings
                .GetConfiguration()
                    .menuToolbar
                        .Share.action;
        }

        /// <summary>
        /// Does nothing, so the share icon stays as the constructor set it whatever the active
        /// state.
        /// </summary>
        internal override void SetIcon(bool isActive)
        {
        }
    }

    public class QRCodeToolbarItem : CustomToolbarItem
    {
        public override ToolbarMenuButtons.ButtonsType ItemType => ToolbarMenuButtons.ButtonsType.qrcode;

        public QRCodeToolbarItem() : base()
        {
            Order = ToolbarItemOrder.Primary;
            Priority = 2;
            Text = AppResources.QrCode_IconText;
            IconImageSource = AppSettings
                .GetConfiguration()
                    .menuToolbar
                        .QrCode
                            .GetIconPreference();
            Action = AppSettings
                .GetConfiguration()
                    .menuToolbar
                        .QrCode.action;
        }
        /// <summary>
        /// Likewise empty: the QR code icon does not change with the active state.
        /// </summary>
        internal override void SetIcon(bool isActive)
        {
        }
    }
}
