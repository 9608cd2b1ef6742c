/*
 * Collects one appeal for a single personal account and sends it through the API: contact names
 * and phone, an availability window, a theme, text and attached files. The contact fields are
 * stored both in the request and in UserSettings, so values typed once prefill the next appeal.
 * Address, post code and account id come from the account view model and are copied into the
 * request only at send time. The attach commands add whatever the picker or camera returns and
 * ignore a null result, and Send shows the server's reply in a message page.
 */
using SELTEVO.MobileApps.Services;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using SELTEVO.MobileApps.Models;
using Xamarin.Essentials;
using SELTEVO.ApiClasses;

namespace SELTEVO.MobileApps.ViewModels
{
    public class AppealViewModel : BaseViewModel
    {
        readonly AppealsReqest reqest;

        readonly Api api;
        readonly UserPersonalAccountViewModel account;
        private readonly UserSettings userSettings;

        /// <summary>
        /// All commands are built here, so their properties below just return the stored instances.
        /// </summary>
        public AppealViewModel(Api api, UserPersonalAccountViewModel account, UserSettings userSettings)
        {
            this.userSettings = userSettings;
            this.api = api;
            this.account = account;

            reqest = new AppealsReqest();

            // The default contact window is 08:00 to 18:00. LongGroundAction sends each value as
            // TimeSpan text, for example "08:00:00".
            AvailableFrom = new TimeSpan(8, 0, 0);
            AvailableTo = new TimeSpan(18, 0, 0);

            // The command parameter must be an AttachedFile; removing one that is not in the list
            // leaves the list unchanged.
            deleteFile = new Command((file) => Files.Remove((AttachedFile)file));

            addImage = new Command(async () =>
            {
                var newFile = await FileMeneger.OpenFile();

                if (newFile is not null)
                    Files.Add(newFile);
            });

            makePhoto = new Command(async () =>
            {
                var newFile = await CameraMeneger.MakePhoto();

                if (newFile is not null)
                    Files.Add(newFile);
            });

            openFile = new Command(async () =>
            {
                var newFile = await CameraMeneger.PickPhoto();

                if (newFile is not null)
                    Files.Add(newFile);
            });

            // The string returned by LongGroundAction becomes the body of the result message.
            send = new Command(async() => await GlobalLoadingAction(new CancellationTokenSource(), LongGroundAction, (result) => Navigator.MessagePage("Готово", result)));
        }

        public string PostCodeAndAddres => account.PostCodeAndAddres;
        public string Addres => account.Addres;

        /// <summary>
        /// The setter changes the account view model itself, not just this appeal.
        /// </summary>
        public string PostCode
        {
            get => account.PostCode;
            set
            {
                account.PostCode = value;
                OnPropertyChanged(nameof(PostCode));
            }
        }

        public int OccId => account.OccId;

        public string Surname
        {
            // Only a null field is filled from settings. If the stored value is also null, the
            // next read tries settings again.
            get => reqest.Surname ??= userSettings.AppealsSurname.Get();
            set
            {
                reqest.Surname = value;
                // Each edit is saved at once, so the latest value becomes the prefill for later
                // appeals.
                userSettings.AppealsSurname.Set(value);
                OnPropertyChanged(nameof(Surname));
            }
        }

        public string Name
        {
            get => reqest.Name ??= userSettings.AppealsName.Get();
            set
            {
                reqest.Name = value;
                userSettings.AppealsName.Set(value);
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Secname
        {
            get => reqest.Secname ??= userSettings.AppealsSecname.Get();
            set
            {
                reqest.Secname = value;
                userSettings.AppealsSecname.Set(value);
                OnPropertyChanged(nameof(Secname));
            }
        }

        public string PfoneNumber
        {
            get => reqest.PfoneNumber ??= userSettings.AppealsPfoneNumber.Get();
            set
            {
                reqest.PfoneNumber = value;
                userSettings.AppealsPfoneNumber.Set(value);
                OnPropertyChanged(nameof(PfoneNumber));
            }
        }

        public TimeSpan availableFrom;

        public TimeSpan AvailableFrom
        {
            get => availableFrom;
            set => SetProperty(ref availableFrom, value);
        }

        public TimeSpan availableTo;

        public TimeSpan AvailableTo
        {
            get => availableTo;
            set => SetProperty(ref availableTo, value);
        }

        /// <summary>
        /// Theme and Text are kept only in the request and are not saved to settings, unlike the
        /// contact fields.
        /// </summary>
        public string Theme
        {
            get => reqest.Theme;
            set
            {
                reqest.Theme = value;
                OnPropertyChanged(nameof(Theme));
            }
        }

        public string Text
        {
            get => reqest.Text;
            set
            {
                reqest.Text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        private ObservableCollection<AttachedFile> files;

        public ObservableCollection<AttachedFile> Files
        {
            // Created on first access, so the attach commands never add to a null collection.
            get => files ??= new ObservableCollection<AttachedFile>();
            set => SetProperty(ref files, value);
        }

        private ICommand deleteFile;
        public ICommand DeleteFile
        {
            get => deleteFile;
        }

        private ICommand addImage;
        public ICommand AddImage
        {
            get => addImage;
        }

        private ICommand makePhoto;
        public ICommand MakePhoto
        {
            get => makePhoto;
        }

        private ICommand openFile;
        public ICommand OpenFile
        {
            get => openFile;
        }

        public ICommand send;

        public ICommand Send
        {
            get => send;
        }

        /// <summary>
        /// Copies the current values into the request just before the call. Files.ToArray takes a
        /// snapshot, so later changes to the list do not affect what is sent. The same request
        /// object is used for every send, so Theme, Text and the contact fields carry over to the
        /// next send.
        /// </summary>
        async Task<string> LongGroundAction(CancellationToken token)
        {
            reqest.Addres = Addres;
            reqest.PostCode = PostCode;
            reqest.OccId = OccId;
            reqest.AvailableFrom = AvailableFrom.ToString();
            reqest.AvailableTo = AvailableTo.ToString();
            reqest.Files = Files.ToArray();


            return await api.SendAppeals(token , reqest);
        }
    }
}
