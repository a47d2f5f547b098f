using System.Collections.Generic;
using System.Linq;

namespace dorlaro.models
{
    public class StartAppPageMenuItems : List<StartAppPageMenuItem>
    {
        /// <summary>
        /// The address of the page last loaded in the web view.
        /// </summary>
        public static string LastUrl { get; set; }

        /// <summary>
        /// The first item of that type, or null.
        /// </summary>
        public StartAppPageMenuItem GetItem(StartAppPageMenuItem.ItemType itemType)
        {
            return this.FirstOrDefault(x => x.itemType == itemType);
        }

        /// <summary>
        /// Automatic access signs in through the native login, so it needs that item.
        /// </summary>
        public bool IsTouchIDModuleActive()
        {
            var login = GetItem(StartAppPageMenuItem.ItemType.User_Login);
            return login != null && login.isNative > 0 && login.isActive();
        }
    }

    public class StartAppPageMenuItemPair
    {
        public StartAppPageMenuItem item1 { get; set; }
        public StartAppPageMenuItem item2 { get; set; }
    }
}
