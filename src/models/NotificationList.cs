/*
 * Shapes for notification entries as read from the site; each keeps its date, texts, image and
 * link as plain strings, unparsed.
 */
using System.Collections.Generic;

namespace dorlaro.models
{
    public class NotificationList : List<NotificationListItem>
    {
    }

    public class NotificationListItem
    {
        public string date { get; set; }
        public string title { get; set; }
        public string img { get; set; }
        public string description { get; set; }
        public string longDescription { get; set; }
        public string url { get; set; }
    }

    public class NotificationResult
    {
    }
}
