/*
 * Models one navigation-history entry as either a page or a web address. Title and Url can be
 * changed only inside the assembly, each subclass fixes its own Type, and Is compares against that
 * Type. The Page and Web factories create the two kinds, and Web entries always start with an
 * empty title.
 */
using System;

namespace dorlaro.models
{
    public abstract class AppHistory
    {
        string _Title;
        public string Title { get { return _Title; } internal set { _Title = value; } }
        string _Url;
        public string Url { get { return _Url; } internal set { _Url = value; } }
        public abstract HistoryType Type { get; }

        public enum HistoryType { Page, Web }
        public bool Is(HistoryType historyType)
        {
            return this.Type == historyType;
        }
        protected AppHistory(string title, string url)
        {
            this._Title = title; this._Url = url;
        }
        internal static AppHistory Page(string title, string url)
        { return new PageHistory(title, url); }
        internal static AppHistory Web(string url)
        { return new WebHistory("", url); }
    }
    public class PageHistory : AppHistory
    {
        public override HistoryType Type { get { return HistoryType.Page; } }
        public PageHistory(string title, string url) : base(title, url) { }
    }
    public class WebHistory : AppHistory
    {
        public override HistoryType Type { get { return HistoryType.Web; } }
        public WebHistory(string title, string url) : base(title, url) { }
    }
}
