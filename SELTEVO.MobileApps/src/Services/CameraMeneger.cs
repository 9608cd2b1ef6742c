/*
 * Gets photos from the device as AttachedFile objects holding a name and the full file bytes,
 * either picked from the gallery or taken with the camera. MakePhoto first secures storage-write
 * permission through FileMeneger and camera permission here, then copies the capture into app
 * data. It returns null on denial, on cancellation or on any exception.
 */
using Xamarin.Essentials;

using System;
using System.IO;
using System.Threading.Tasks;
using SELTEVO.ApiClasses;

namespace SELTEVO.MobileApps.Services
{
    public static class CameraMeneger
    {

        /// <summary>
        /// Checks the camera permission.
        /// </summary>
        public static Task<PermissionStatus> PermissionsCamera => Permissions.CheckStatusAsync<Permissions.Camera>();

        public static async Task<bool> TakePermissions()
        {
            // The result of RequestAsync is ignored and the status is checked again instead, so a
            // denied request yields false.
            if (await PermissionsCamera != PermissionStatus.Granted)
                await Permissions.RequestAsync<Permissions.Camera>();
            return await PermissionsCamera == PermissionStatus.Granted;
        }

        public static async Task<AttachedFile> PickPhoto()
        {
            var photo = await MediaPicker.PickPhotoAsync();
            // Null means the user cancelled the picker.
            if (photo == null) return null;
            return new AttachedFile()
            {
                Name = photo.FileName,
                Data = File.ReadAllBytes(photo.FullPath)
            };
        }

        public static async Task<AttachedFile> MakePhoto()
        {
            try
            {
                var filePermissions = await FileMeneger.TakePermissions();
                if ((await TakePermissions()) && filePermissions)
                {
                    var photo = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions()
                    {
                        Title =  "SELTEVO_" + DateTime.Now.ToString("dd.MM.yyyy_hh.mm.ss") + ".png"
                    });
                    if (photo == null) return null;
                    var newFile = Path.Combine(FileSystem.AppDataDirectory, photo.FileName);
                    // File.Create overwrites any file of the same name already in app data.
                    using (var stream = await photo.OpenReadAsync())
                    using (var newStream = File.Create(newFile))
                        await stream.CopyToAsync(newStream);
                    // photo.FileName is checked first as a relative path and then the copy in app
                    // data is checked, and if neither exists the method falls through to null.
                    if (File.Exists(photo.FileName))//uwp
                        return new AttachedFile()
                        {
                            Name = photo.FileName,
                            Data = File.ReadAllBytes(photo.FileName)
                        };
                    if (File.Exists(newFile))//android
                        return new AttachedFile()
                        {
                            Name = photo.FileName,
                            Data = File.ReadAllBytes(newFile)
                        };
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
