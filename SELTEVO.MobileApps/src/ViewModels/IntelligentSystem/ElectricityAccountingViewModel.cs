/*
 * Builds the electricity-accounting screen for one occ id and address. Load first asks the Api for
 * a Piramida token for that id, and if none comes back it pops the page and stops. Otherwise it
 * creates an AbonentClientApi from the token's base URL and OAuth response, then fetches meter
 * points, scale settings, profile parameter descriptions and flow directions one after another.
 * Each meter point without a parent becomes a BildingViewModel that is given its direct child
 * points, and the first of these is selected. The meter point selection lives on the selected
 * building, so this model forwards it and raises change notices whenever the building changes.
 */
using ApiClasses.Piramida;
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class ElectricityAccountingViewModel : BaseViewModel
    {
        #region Private Private Privates
        /// <summary>
        /// Stays null until Load receives a token; the buildings and the request view model are
        /// created only after it is set.
        /// </summary>
        private AbonentClientApi client;
        private MetterPoint[] metterPoints;
        private ScaleSetting scaleSetting;
        private ParamertDescription[] paramertDescription;
        private readonly Api api;
        private readonly int occId;
        private readonly string addres;
        private BildingViewModel selectBilding;
        #endregion

        public BildingViewModel SelectBilding 
        {
            get => selectBilding;
            set 
            { 
                // Both dependent properties read through SelectBilding, so without these notices
                // the point list and the selected point would keep showing the previous building's
                // values.
                SetProperty(ref selectBilding, value);
                OnPropertyChanged(nameof(BildingsMetterPoints));
                OnPropertyChanged(nameof(SelectMetterPoint));
            }
        }

        private BildingViewModel[] bildings;
        public BildingViewModel[] Bildings
        {
            get => bildings;
            set
            {
                SetProperty(ref bildings, value);
                // Bindings re-read the selection after the list is replaced; the selection value
                // itself is not changed here.
                OnPropertyChanged(nameof(SelectBilding));
            }
        }

        public MetterPointViewModel[] BildingsMetterPoints => SelectBilding?.MetterPoints;
        public MetterPointViewModel SelectMetterPoint { 
            // Null when no building is selected.
            get => SelectBilding?.SelectMetterPoint;
            set 
            {
                // A value that is not among the selected building's own points is ignored without
                // a notice, and so is null. This includes points that belong to other buildings.
                if (SelectBilding != null && SelectBilding.MetterPoints.Contains(value))
                {
                    SelectBilding.SelectMetterPoint = value;
                    OnPropertyChanged(nameof(SelectMetterPoint));
                }
            }
        }        

        private SendMetterValuesReqestsViewModel sendMetterValuesReqests;
        public SendMetterValuesReqestsViewModel SendMetterValuesReqests
        {
            get => sendMetterValuesReqests;
            set => SetProperty(ref sendMetterValuesReqests, value);
        }

        private PersonalDataResponse personalData;
        public PersonalDataResponse PersonalData
        {
            get => personalData;
            set => SetProperty(ref personalData, value);
        }

        private ConsumerEventViewModel consumerEvent;
        public ConsumerEventViewModel ConsumerEvent {
            get => consumerEvent;
            set => SetProperty(ref consumerEvent, value);
        }

        private DialogViewModel dialog;
        public DialogViewModel Dialog
        {
            get => dialog;
            set => SetProperty(ref dialog, value);
        }

        private ICommand openSettlementMethods;
        public ICommand OpenSettlementMethods
        {
            get
            {
                // Created lazily on first read and reused afterwards; it opens a fixed external
                // page in the system browser.
                return openSettlementMethods ?? (
                    openSettlementMethods = new Command(async () =>
                    await Browser.OpenAsync("https://www.energy-sales.example/for-individuals/electric-power-volume-calculation-methods")));
            }
        }

        public string Addres => addres;

        public int OccId => occId;

        public ElectricityAccountingViewModel(Api api, int occId, string addres)
        {
            this.api = api;
            this.occId = occId;
            this.addres = addres; 
        }

        public async Task Load(System.Threading.CancellationToken token)
        {
            PiramidaApiTokenResponse response = await api.GetPiramidaToken(token, occId);
            // A null token response means no access. The page is popped and no client or buildings
            // are created, so Bildings stays null.
            if (response == null)
            {
                await Navigator.PopAsync();
                return;
            }
            else
            {
                this.client = new AbonentClientApi(response.baseUrl, response.OauthResponse);
                var mp = await client.GetMeterPoints(token);
                // Kept as an array because mp is enumerated again below.
                metterPoints = mp.ToArray();
                scaleSetting = await client.GetScaleSetting(token);
                var profileParametrs = await client.GetMeterPointprofileParametrs(token);
                paramertDescription = profileParametrs.ToArray();
                var flowDirections = await client.GetFlowDirections(token);
                // Example: points {1, no parent}, {2, parent 1}, {3, parent 1} and {4, no parent}
                // give two buildings, 1 with children 2 and 3, and 4 with none. A point whose
                // parent is itself a child is not attached to any building.
                Bildings = mp
                    .Where(m => !m.parentId.HasValue)
                    .Select(b => new BildingViewModel(client, api, scaleSetting, paramertDescription, flowDirections, 
                        b, mp.Where(p => p.parentId.HasValue && p.parentId.Value == b.id).ToArray()))
                    .ToArray(); 
                // ToArray never yields null, but FirstOrDefault gives null when there is no root
                // point, which leaves SelectMetterPoint and BildingsMetterPoints null.
                SelectBilding = Bildings?.FirstOrDefault();
                SendMetterValuesReqests = new SendMetterValuesReqestsViewModel(client);
                // Fetched last, so it stays unset if any earlier call throws.
                PersonalData = await client.GetPersonalData(token);
            }
        }
    }
}
