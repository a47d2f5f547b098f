// Stand-in for the customer's site: `dotnet run --project stubs/Site [--config NAME]` (or
// SITE_CONFIG=NAME) serves it until Ctrl+C, printing one line per request.
namespace dorlaro.Site
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var i = Array.IndexOf(args, "--config");
            var config = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("SITE_CONFIG");
            await using var site = SiteServer.Start(config);
            site.Log = Console.WriteLine;
            Console.WriteLine($"Site on {site.BaseUrl}, configuration {site.Config}, state in {site.StateFolder}; Ctrl+C stops it");
            await site.WaitForShutdownAsync();
        }
    }
}
