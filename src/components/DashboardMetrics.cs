/*
 * Builds the dashboard's tappable tiles and the sizes they use. DashboardMetrics derives spacing,
 * margins and the tile image height from a fixed two-column layout and the device idiom.
 * DashboardButton gives every tile its padding, margin, border colour and a tap recognizer that
 * calls the subclass's TappedLayout. DashboardMenuButton fills a tile from a menu item's icon and
 * title; when tapped, it looks the item up again in the current configuration. SetAction needs the
 * main page to already have its width, since tile heights come from it.
 */
using dorlaro.models;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace dorlaro.components
{
    public static class DashboardMetrics
    {
        /// <summary>
        /// All spacing below comes from this value. On a phone ColumnSpacing is 5/2/2 = 1.25 and
        /// RowSpacing is 5/2 = 2.5; on a tablet they are 2.5 and 5.
        /// </summary>
        internal const double Columns = 2;
        public static double ColumnSpacing
        {
            get { return Device.Idiom == TargetIdiom.Tablet ? 5.0 / Columns : 5.0 / Columns / Columns; }
        }
        public static double RowSpacing
        {
            get { return Device.Idiom == TargetIdiom.Tablet ? 5.0 : 5.0 / Columns; }
        }

        public static Thickness Margin
        {
            get { return Device.Idiom == TargetIdiom.Tablet ? new Thickness(0, RowSpacing) : new Thickness(0, RowSpacing); }
        }
        public static Thickness Padding
        {
            get { return Device.Idiom == TargetIdiom.Tablet ? new Thickness(10) : new Thickness(0, 5.0); }
        }
        public static Thickness ButtonMargin
        {
            get { return Device.Idiom == TargetIdiom.Tablet ? new Thickness(1.0) : new Thickness(1.0); }
        }
        public static Thickness ButtonPadding
        {
            get { return Device.Idiom == TargetIdiom.Tablet ? new Thickness(0.5) : new Thickness(0.5); }
        }

        /// <summary>
        /// Divides the main page width, less both left margins, by Columns squared. With
        /// Margin.Left 0 and ButtonMargin.Left 1, a 401-wide page gives (401 - 0 - 1) / 4 = 100.
        /// </summary>
        internal static double ImageHeight(DashboardButton dashboardMenuButton)
        {
            return ((Xamarin.Forms.Application.Current.MainPage.Width-Margin.Left-ButtonMargin.Left) / (Columns*Columns));
        }
    }
    public abstract class DashboardButton : StackLayout
    {
        public DashboardButton()
        {
            this.Orientation = StackOrientation.Vertical;
            this.Padding = DashboardMetrics.ButtonPadding;
            this.Margin = DashboardMetrics.ButtonMargin;
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += TappedLayout;
            GestureRecognizers.Add(tapGestureRecognizer);
        }
        internal abstract void TappedLayout(object sender, EventArgs e);

        /// <summary>
        /// The tile takes the border colour. The inner stack that SetAction adds has 1-unit padding
        /// and the button colour, so the border colour shows only as a 1-unit frame.
        /// </summary>
        protected DashboardButton SetTheme(Configuration conf)
        {
            this.BackgroundColor = conf.appearence.dashboard.GetButtonBorderColor();
            return this;
        }
    }
    public class DashboardMenuButton : DashboardButton
    {
        public StartAppPageMenuItem.ItemType MenuAction { get; set; }
        public DashboardMenuButton SetAction(Configuration conf, StartAppPageMenuItem item)
        {
            SetTheme(conf);
            this.MenuAction = item.itemType;
            this.IsVisible = item.dbrdShow;
            StackLayout background = new StackLayout()
            {
                Padding = new Thickness(1),
                BackgroundColor = conf.appearence.dashboard.GetButtonBgColor()
            };
            this.Children.Add(background);
            // Both sizes start from the same image height. With 100, an icon above text gets 150
            // and the label 50, while an icon or text alone takes the full 200.
            double dimTot = DashboardMetrics.ImageHeight(this);
            double dimBadge = DashboardMetrics.ImageHeight(this);
            if (item.dbrdShowIcon)
            {
                ImageSource imageSource = item.ImageDbrd;
                Image image = new Image()
                {
                    Source = imageSource,
                    Aspect=Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = item.dbrdShowText? LayoutOptions.End: LayoutOptions.Center,
                    HeightRequest = item.dbrdShowText? dimTot * (3.0/DashboardMetrics.Columns): dimTot+dimBadge,
                };
                background.Children.Add(image);
            }
            if(item.dbrdShowText)
            {
                Label label = new Label()
                {
                    Text = item.dbrdShowText ? item.title : " ",
                    FontSize = Device.GetNamedSize(DashBoardGrid.GetFontSize(), typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = conf.appearence.dashboard.GetButtonTextColor(),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = item.dbrdShowIcon? TextAlignment.Start: TextAlignment.Center,
                    HeightRequest = item.dbrdShowIcon? dimBadge * (1.0/DashboardMetrics.Columns): dimTot + dimBadge,
                };
                background.Children.Add(label);
            }
            return this;
        }

        /// <summary>
        /// The item is fetched from the current configuration by MenuAction rather than kept from
        /// SetAction. For logout, the action passed loads the logout item's page on the main
        /// thread, which requires MainPage to be a StartAppPage. Every other item passes null.
        /// </summary>
        internal override void TappedLayout(object sender, EventArgs e)
        {
            StartAppPageMenuItem menuItem = AppSettings.GetConfiguration(false).menuItems.GetItem(this.MenuAction);
            Action action = null;
            if (MenuAction == StartAppPageMenuItem.ItemType.User_logout)
            {
                action = () =>
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        ((StartAppPage)Xamarin.Forms.Application.Current.MainPage).LoadPage(
                            AppSettings.GetConfiguration(false).menuItems.GetItem(StartAppPageMenuItem.ItemType.User_logout), null);
                    });
                };
            }
            menuItem.ForceDoAction(action);
        }
    }
}
