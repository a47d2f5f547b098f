// Stand-in for the Plugin.Share library (NuGet Plugin.Share, not served here): the members
// src/WebPageDetail.xaml.cs calls. Sharing writes one line "share: {Title} | {Text} | {Url}" to
// standard output, where a phone would show its share sheet.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public interface IShare
    {
        Task<bool> Share(ShareMessage message, ShareOptions options = null);
    }

    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
    }

    public class ShareOptions
    {
        public ShareRectangle PopoverAnchorRectangle { get; set; }
    }

    public class ShareRectangle
    {
        public ShareRectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; }
        public double Y { get; }
        public double Width { get; }
        public double Height { get; }
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        static readonly IShare current = new ConsoleShare();

        public static bool IsSupported => true;

        public static IShare Current => current;
    }

    class ConsoleShare : IShare
    {
        public Task<bool> Share(ShareMessage message, ShareOptions options = null)
        {
            Console.Out.WriteLine($"share: {message.Title} | {message.Text} | {message.Url}");
            return Task.FromResult(true);
        }
    }
}
