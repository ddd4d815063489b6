// Stand-in for Plugin.Media: the phone's gallery and camera hand over the picture file named by the environment variable DEVICE_PHOTO_PATH; unset or missing file = the user cancelled.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// Gives the app one shared IMedia through CrossMedia.Current, where picking and taking a photo
    /// both return the same offered file, or null.
    /// </summary>
    public enum PhotoSize { Small, Medium, Large, Full, Custom, MaxWidthHeight }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) => Path = path;
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
        public void Dispose() { }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new DeviceMedia();

        class DeviceMedia : IMedia
        {
            public const string PhotoVariable = "DEVICE_PHOTO_PATH";
            public bool IsCameraAvailable => true;
            public bool IsTakePhotoSupported => true;
            public bool IsPickPhotoSupported => true;

            static MediaFile Offered()
            {
                var path = Environment.GetEnvironmentVariable(PhotoVariable);
                return !string.IsNullOrEmpty(path) && File.Exists(path) ? new MediaFile(path) : null;
            }

            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(Offered());

            /// <summary>
            /// The options are ignored here: no resizing to PhotoSize and no copy into Directory
            /// under Name, both of which the real plugin does.
            /// </summary>
            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(Offered());
        }
    }
}
