namespace dorlaro.models
{
    public static class ApiVersion
    {
        /// <summary>
        /// True when the site's API is older than the given version.
        /// </summary>
        public static bool IsLower(int version)
        {
            return AppSettings.GetConfiguration().apiVersion < version;
        }
    }
}
