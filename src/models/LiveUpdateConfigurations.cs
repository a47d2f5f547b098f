/*
 * Plain data holder bundling image updates, customers, two menu item collections and login data,
 * with no logic of its own.
 */
using dorlaro.models;
using System.Collections.Generic;

namespace dorlaro.models
{
    public class LiveUpdateConfigurations
    {
        public List<ImageUpdate> images { get; set; }
        public Customers customers { get; set; }
        public StartAppPageMenuItems menuItems { get; set; }
        public StartAppPageMenuItems arItems { get; set; }
        /// <summary>
        /// A field, not a property, created at construction so it starts non-null, unlike the
        /// properties above.
        /// </summary>
        public LoginData login = new LoginData();

        public class ImageUpdate
        {
            public StartAppPageMenuItem.ItemType itemType { get; set; }
            public string img { get; set; }
            public string imgBar { get; set; }
        }

    }
}
