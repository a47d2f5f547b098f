using System.Collections.Generic;
using System.Linq;

namespace dorlaro.models
{
    /// <summary>
    /// The pages visited, the current one last.
    /// </summary>
    public class AppHistoryList : List<AppHistory>
    {
        public bool CanHistoryGoBack { get { return Count > 1; } }

        AppHistory Current { get { return this.LastOrDefault(); } }

        /// <summary>
        /// An entry for the address already current is not added again, so reloading it (going
        /// back, or the web view loading the page just opened) stacks no duplicate.
        /// </summary>
        public new void Add(AppHistory history)
        {
            if (Current != null && Current.Url == history.Url)
                return;
            base.Add(history);
        }

        /// <summary>
        /// Drops the current entry and returns the one before it, or null when there is none.
        /// </summary>
        public AppHistory GoBack()
        {
            if (!CanHistoryGoBack)
                return null;
            RemoveAt(Count - 1);
            return Current;
        }

        /// <summary>
        /// Gives the current entry of that address the page's title, when it is a web entry or
        /// was opened without a title of its own.
        /// </summary>
        public bool UpdateWeb(string url, string title)
        {
            if (Current == null || Current.Url != url || !(Current.Is(AppHistory.HistoryType.Web) || string.IsNullOrEmpty(Current.Title)))
                return false;
            Current.Title = title;
            return true;
        }
    }
}
