/*
 * Lists the files of one folder. Load gets the files at a path from FileMeneger and wraps each
 * with its full name and creation time. It sorts them newest first, replaces Files, and sets Title
 * to the folder's name. Each item's Open command passes its full path to FileMeneger.Open.
 */
using SELTEVO.MobileApps.Services;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace SELTEVO.MobileApps.ViewModels
{
    public class DirectoryViewModel : BaseViewModel
    {
        private ObservableCollection<DirectoryFileViewModel> files;

        public ObservableCollection<DirectoryFileViewModel> Files { get => files; set => SetProperty(ref files, value); }

        public DirectoryViewModel()
        {

        }

        public void Load(string path)
        {
            var list =
                FileMeneger.
                FilesInfo(path).
                Select(f => new DirectoryFileViewModel(f.FullName, f.CreationTime)).
                OrderByDescending(f => f.CreateDay);
            // A new collection replaces the old one, so views get one change on Files rather than
            // per-item events.
            Files = new ObservableCollection<DirectoryFileViewModel>(list);
            // DirectoryInfo.Name is the last path segment, for example "docs" for a path ending in
            // "/docs".
            Title = new DirectoryInfo(path).Name;
        }
    }

    public class DirectoryFileViewModel : BaseViewModel
    {
        private readonly string fullName;
        private ICommand open;

        public System.DateTime CreateDay { get; }
        public string FileName { get; }

        public DirectoryFileViewModel(string fullName, System.DateTime createDay)
        {
            this.fullName = fullName;
            CreateDay = createDay;
            // Only the name and extension are kept for display, for example "a.pdf" from a full
            // path ending in "/a.pdf".
            FileName = Path.GetFileName(fullName);
            open = new Xamarin.Forms.Command(async () =>
            {
                await FileMeneger.Open(fullName);
            });
        }

        public ICommand Open => open;
    }
}
