using System;

namespace dorlaro.models
{
    public static class Utils
    {
        public enum ImageFileFormatEnum { Jpeg, Png }

        /// <summary>
        /// A blank address gives the site's own, and a relative one is joined to it with one
        /// slash.
        /// </summary>
        public static string CheckUrl(string url)
        {
            var siteUrl = new AppConfig().GetValue(AppConfig.Keys.siteurl, "").TrimEnd('/');
            if (string.IsNullOrWhiteSpace(url))
                return siteUrl;
            if (url.StartsWith("/") || !Uri.TryCreate(url, UriKind.Absolute, out _))
                return siteUrl + "/" + url.TrimStart('/');
            return url;
        }

        /// <summary>
        /// True when the address lies on the site: the site's scheme, host and port, under its
        /// path.
        /// </summary>
        public static bool IsSiteUrl(string url)
        {
            return Uri.TryCreate(new AppConfig().GetValue(AppConfig.Keys.siteurl, ""), UriKind.Absolute, out var site)
                && Uri.TryCreate(url, UriKind.Absolute, out var address) && site.IsBaseOf(address);
        }

        /// <summary>
        /// True when the address carries the pwbapp marker, which asks for the app's own viewer.
        /// </summary>
        public static bool HasPwbApp(string url)
        {
            return url.ToLower().Contains("pwbapp");
        }
    }
}
