// Stand-in for the Plugin.Media library (NuGet Xam.Plugin.Media, not served here): the members
// src/UploadFormPage.cs calls. The phone's camera and gallery are plain static state:
// CrossMedia.CameraAvailable and CrossMedia.PictureFile (the picture the user takes or picks).
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default);
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default);
    }

    public class PickMediaOptions
    {
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class MediaFile
    {
        readonly Func<Stream> streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            this.streamGetter = streamGetter;
        }

        public string Path { get; }

        public Stream GetStream() => streamGetter();
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        static readonly IMedia current = new FileMedia();

        public static IMedia Current => current;

        /// <summary>Whether the phone has a camera.</summary>
        public static bool CameraAvailable { get; set; } = true;

        /// <summary>The picture the camera or gallery gives; null when the user takes or picks nothing.</summary>
        public static string PictureFile { get; set; }

        /// <summary>The app's storage folder, where taken photos are saved.</summary>
        public static string Folder { get; set; } = Path.Combine(Path.GetTempPath(), "Plugin.Media");
    }

    class FileMedia : IMedia
    {
        public Task<bool> Initialize() => Task.FromResult(true);

        public bool IsCameraAvailable => CrossMedia.CameraAvailable;

        /// <summary>
        /// Always true here, camera or not; the real plugin reports whether the device can take
        /// photos.
        /// </summary>
        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            string picture = CrossMedia.PictureFile;
            return Task.FromResult(picture == null ? null : Open(picture));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            if (!CrossMedia.CameraAvailable)
            {
                throw new NotSupportedException("No camera available.");
            }
            // No camera opens: the photo taken is a copy of PictureFile, saved under Folder with
            // the options' Directory and Name.
            string picture = CrossMedia.PictureFile;
            if (picture == null)
            {
                return Task.FromResult<MediaFile>(null);
            }
            string folder = Path.Combine(CrossMedia.Folder, options?.Directory ?? "");
            string name = options?.Name ?? $"IMG_{DateTime.Now:yyyyMMdd_HHmmss}.jpg";
            Directory.CreateDirectory(folder);
            string copy = Path.Combine(folder, name);
            File.Copy(picture, copy, true);
            return Task.FromResult(Open(copy));
        }

        static MediaFile Open(string path) => new MediaFile(path, () => File.OpenRead(path));
    }
}
