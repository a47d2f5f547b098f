using System.Collections.Generic;
using System.Linq;

namespace dorlaro.models
{
    /// <summary>
    /// The app's configuration as the site serves it at /pwbappapi/config/.
    /// </summary>
    public class Configuration
    {
        public bool isActive { get; set; }
        public int apiVersion { get; set; }
        public bool appTrackingTrasparency { get; set; }
        public bool hideBackButton { get; set; }
        public bool isHoreca { get; set; }
        public string logo { get; set; }
        public string welcomePage { get; set; }
        public Appearence appearence { get; set; }
        public NotificationConfig notifications { get; set; }
        public StartAppPageMenuItems menuItems { get; set; }
        public ToolbarMenuButtons menuToolbar { get; set; }
        public Datas datas { get; set; }

        /// <summary>
        /// Fills each section the site left out, so callers never meet a null one.
        /// </summary>
        public void Check()
        {
            appearence = appearence ?? new Appearence();
            appearence.Check();
            notifications = notifications ?? new NotificationConfig();
            menuItems = menuItems ?? new StartAppPageMenuItems();
            menuToolbar = menuToolbar ?? new ToolbarMenuButtons();
            menuToolbar.Check();
            datas = datas ?? new Datas();
        }

        public IEnumerable<StartAppPageMenuItem> menuOcItemsToShow()
        {
            return menuItems.Where(x => x.show);
        }

        public IEnumerable<StartAppPageMenuItem> menuBarItemsToShow()
        {
            return menuItems.Where(x => x.barShowIcon || x.barShowText);
        }

        public IEnumerable<StartAppPageMenuItem> menuDbrdItemsToShow()
        {
            return menuItems.Where(x => x.dbrdIsTypeOf != StartAppPageMenuItem.dbrdMenuType.None);
        }

        /// <summary>
        /// The dashboard loads only when the site has a native dashboard item.
        /// </summary>
        public bool CanLoadDashBoard()
        {
            var dashboard = menuItems.GetItem(StartAppPageMenuItem.ItemType.Dashboard);
            return dashboard != null && dashboard.isNative > 0;
        }

        /// <summary>
        /// While a welcome page is due, it takes the home item's place once and is recorded as
        /// shown.
        /// </summary>
        public StartAppPageMenuItem GetHome()
        {
            if (Helpers.Settings.NeedToLoadWelcomePage)
            {
                Helpers.Settings.LastWelcomePage = welcomePage;
                return new StartAppPageMenuItem { title = "", action = welcomePage };
            }
            return menuItems.GetItem(StartAppPageMenuItem.ItemType.Home);
        }
    }

    public class Datas
    {
        public string zaldetroVersion { get; set; }
        public string siteName { get; set; }
        public string currentSearch { get; set; }
        public List<Store> stores { get; set; }
        public Customers customers { get; set; }
    }

    public class Store
    {
        public int id { get; set; }
        public string lat { get; set; }
        public string lng { get; set; }
        public string title { get; set; }
        public string address { get; set; }
        public string link { get; set; }
    }
}
