/*
 * Handles storage-write permission, picking a PDF, listing a folder's files, opening a file in an
 * external app and saving bytes under the app data directory. Save builds the target path with
 * CreateFileName, creates the folder if needed and writes the file. It then shows the folder
 * through Navigator before returning the full path.
 */
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.IO;
using SELTEVO.ApiClasses;
using System.Linq;

namespace SELTEVO.MobileApps.Services
{
    public static class FileMeneger
    {
        public static Task<PermissionStatus> PermissionsStorageWrite => Permissions.CheckStatusAsync<Permissions.StorageWrite>();

        public static async Task<bool> TakePermissions()
        {
            if (await PermissionsStorageWrite != PermissionStatus.Granted)
                await Permissions.RequestAsync<Permissions.StorageWrite>();
            return await PermissionsStorageWrite == PermissionStatus.Granted;
        }

        public static async Task<AttachedFile> OpenFile()
        {
            var haspermissions = await TakePermissions();
            // Null is returned both when permission is denied and when the picker is cancelled.
            if(!haspermissions) return null;
            var file = await FilePicker.PickAsync(new PickOptions()
            {
                PickerTitle = "Пожалуйста, выберите файл",
                FileTypes = FilePickerFileType.Pdf
            });
            if (file == null) return null;
            return new AttachedFile()
            {
                Name = file.FileName,
                Data = File.ReadAllBytes(file.FullPath)
            };
        }
        internal static FileInfo[] FilesInfo(string path)
        {
            // Directory.GetFiles throws if the folder does not exist.
            return Directory.GetFiles(path).Select(f => new FileInfo(f)).ToArray();
        }

        private static string CreateFileName(string rootPath, string folder, string fileName, string extention, int? index)
        {
            var newFileName = fileName;
            // With rootPath "/data", folder "docs", fileName "bill", extention ".pdf" and index 2,
            // the result is "/data/docs/bill (2).pdf", so the extension must carry its own dot.
            if (index.HasValue)
                newFileName += $" ({index})";
            newFileName += extention;
            return Path.Combine(rootPath, folder, newFileName);
        }

        public static async Task Open(string fullName)
        {
            await Launcher.OpenAsync(new OpenFileRequest()
            {
                File = new ReadOnlyFile(fullName)
            });
        }

        private static object locker = new object();
        private static string GetUnicFileName(string rootPath, string folder, string fileName, string extention)
        {
            // The index is always null, so no suffix is added and Save overwrites any file of the
            // same name.
            return CreateFileName(rootPath, folder, fileName, extention, null);
        }

        static string RootPath => FileSystem.AppDataDirectory;

        static string ExternalStorageState => FileSystem.AppDataDirectory;

        public static async Task<string> Save(string folder, string fileName, string extention, byte[] data)
        {
            // The permission result is not checked, and the write is attempted either way.
            await TakePermissions();
            var fullName = GetUnicFileName(RootPath, folder, fileName, extention);

            var path = Path.GetDirectoryName(fullName);

			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);
            File.WriteAllBytes(fullName, data);
            await Navigator.DirectoryView(path);
            return fullName;
        }
    }
}
