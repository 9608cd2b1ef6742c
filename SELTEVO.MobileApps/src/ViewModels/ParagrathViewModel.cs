/*
 * Wraps a paragraph tree received from the server for binding. Each ParagrathViewModel exposes one
 * paragraph's text, builds view models for its children on demand and loads its images lazily
 * through CustomImageSource. CustomImageSource downloads the bytes from baseUrl plus the relative
 * image path.
 */
using SELTEVO.ApiClasses;
using System.Linq;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class ParagrathViewModel : BaseViewModel
    {
        readonly string baseUrl;
        readonly paragraph paragraph;

        public ParagrathViewModel(string baseUrl, paragraph paragraph)
        {
            this.baseUrl = baseUrl;
            this.paragraph = paragraph;
        }

        public string header => paragraph.header;

        public string text => paragraph.text;

        bool loaddedImg = false;
        ImageSource _img;
        public ImageSource img
        {
            get
            {
                // The flag is set before the work is queued, so later reads return the cached
                // field instead of queuing again. The first read returns null; the change event
                // raised on the main thread then makes the binding read the loaded source.
                if (!loaddedImg)
                {
                    loaddedImg = true;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A missing or blank path leaves the image null rather than requesting
                        // baseUrl alone.
                        _img = !string.IsNullOrWhiteSpace(paragraph?.img)
                        ? CustomImageSource.FromUri(baseUrl + paragraph.img)

                        : null;

                        OnPropertyChanged(nameof(img));
                    });
                }
                return _img;
            }
        }

        bool loaddedHeaderImg = false;
        ImageSource _headerImg;
        public ImageSource headerImg
        {
            get
            {
                if (!loaddedHeaderImg)
                {
                    loaddedHeaderImg = true;
                    Device.InvokeOnMainThreadAsync(() =>
                    {
                        _headerImg = !string.IsNullOrWhiteSpace(paragraph?.headerImg)
                        ? CustomImageSource.FromUri(baseUrl + paragraph.headerImg)
                        : null;
                        OnPropertyChanged(nameof(headerImg));
                    });
                }
                return _headerImg;
            }
        }

        /// <summary>
        /// The header shows when either its text or its image path is non-blank; ShowContent
        /// applies the same rule to text and img.
        /// </summary>
        public bool ShowHeader => !(string.IsNullOrWhiteSpace(paragraph?.header)) || !string.IsNullOrWhiteSpace(paragraph?.headerImg);

        public bool ShowContent => !(string.IsNullOrWhiteSpace(paragraph?.text)) || !string.IsNullOrWhiteSpace(paragraph?.img);

        /// <summary>
        /// Each read builds fresh view models for the children; the result is null when the
        /// paragraph or its child array is null.
        /// </summary>
        public ParagrathViewModel[] chaild => paragraph?.chaild?.Select(p => new ParagrathViewModel(baseUrl, p)).ToArray();

        ParagrathViewModel CreateChildViewModel(paragraph p)
        {
            return new ParagrathViewModel(baseUrl, p);
        }
    }

    public class CustomImageSource
    {
        public static ImageSource FromUri(string uri)
        {
            return ImageSource.FromStream(() =>
            {
                var wc = new System.Net.WebClient();
                // The download runs only when the image source asks for its stream, and any
                // failure yields an empty stream instead of an exception.
                try { return new System.IO.MemoryStream(wc.DownloadData(uri)); }
                catch { return new System.IO.MemoryStream(); }
                finally { wc.Dispose(); }
            });
        }
    }

    public class SecuredUriImageSource : ImageSource
    {
        public static SecuredUriImageSource FromSecureUri(System.Uri uri)
        {
            var source = new SecuredUriImageSource();
            source.UriImageSource.Uri = uri;
            return source;
        }

        public readonly UriImageSource UriImageSource = new UriImageSource();
    }
}
