/*
 * Turns a base64 string into a bindable image source; the parameterless constructor leaves
 * ImageSource null.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class ImageCell: BaseViewModel
    {
        public ImageSource ImageSource { get; }
        public ImageCell()
        {

        }
        public ImageCell(string base64)
        {
          // Invalid base64 throws FormatException here, inside the constructor.
          var bytes =  Convert.FromBase64String(base64);
            ImageSource = ImageSource.FromStream(() => new MemoryStream(bytes));
        }
    }
}
