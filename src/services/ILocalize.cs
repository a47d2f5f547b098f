/*
 * Contract for reading and setting the current culture and for the app name.
 */
namespace dorlaro.services
{
    public interface ILocalize
    {
        System.Globalization.CultureInfo GetCurrentCultureInfo();
        void SetLocale(System.Globalization.CultureInfo ci);
        string AppName { get; }
    }
}
