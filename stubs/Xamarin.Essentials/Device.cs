// Stand-in for Xamarin.Essentials' DeviceDisplay, Permissions, FilePicker, MediaPicker, Launcher and
// Browser, for running the app without a phone. The served package's netstandard build throws for
// every call the app makes, so this assembly of the same name replaces it. The phone is a 1080x2340
// screen at density 2.625 with every permission granted; pickers hand back HostEnvironment.PickedFile;
// whatever the phone would open in another app is printed as "[opened] ...".
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2340, 2.625);
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted,
    }

    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().RequestAsync();

        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class Camera : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }
    }

    public abstract class FileBase
    {
        protected FileBase(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath)
        {
        }
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath) : base(fullPath)
        {
        }
    }

    public class FilePickerFileType
    {
        public static readonly FilePickerFileType Pdf = new FilePickerFileType();
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }

        public FilePickerFileType FileTypes { get; set; }
    }

    public static class FilePicker
    {
        /// <summary>
        /// The title and file types in options are ignored in this stub, so whatever file
        /// HostEnvironment holds comes back whatever its type, unlike Xamarin.Essentials, which
        /// shows the title where it can and lets the user pick only files of the given types.
        /// </summary>
        public static Task<FileResult> PickAsync(PickOptions options = null) => Task.FromResult(Picked());

        internal static FileResult Picked()
        {
            var path = HostEnvironment.TakePickedFile();
            return path == null ? null : new FileResult(Path.GetFullPath(path));
        }
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Task.FromResult(FilePicker.Picked());

        /// <summary>
        /// No camera is opened in this stub: capturing takes the same one-use picked file as the
        /// pickers, and null stands for the user cancelling.
        /// </summary>
        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Task.FromResult(FilePicker.Picked());
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(OpenFileRequest request)
        {
            Console.WriteLine("[opened] " + request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("[opened] " + uri);
            return Task.CompletedTask;
        }
    }
}
