/*
 * Contract for the phone's background work, fetched through BackgroundService from
 * DependencyService.
 */
namespace dorlaro.services
{
    public interface IBackgroundService
    {
        void Start();
        void Stop();
        void RegisterToken(string token);
    }
}
