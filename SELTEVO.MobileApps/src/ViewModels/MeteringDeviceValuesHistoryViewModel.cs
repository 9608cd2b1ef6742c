/*
 * Wraps one history record for display. Most properties read straight through to the record, and
 * the address comes from the caller. Each metering device in the record gets its own view model,
 * built once in the constructor.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Globalization;
using System.Linq;

namespace SELTEVO.MobileApps.ViewModels
{
    public class MeteringDeviceValuesHistoryViewModel : BaseViewModel
    {
        private readonly MeteringDevicesValuesHistory model;
        private MeteringDeviceViewModel[] meteringDevices;

        public int OccId => model.OccId;
        public int FinId => model.FinId;
        public string FinName => model.FinName;
        /// <summary>
        /// Takes the first word of FinName, lowercases it and title-cases it in the current
        /// culture. For example, "MARCH 2021" gives "March". A null FinName gives an empty string.
        /// </summary>
        public string Month => FinName is null ? "" : CultureInfo.CurrentCulture.TextInfo.ToTitleCase(FinName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).First().ToLower());
        public string Addres { get; private set; }
        public int ServiceTypeId => model.ServiceTypeId;
        public string OrganizationName => model.OrganizationName;
        /// <summary>
        /// Falls back to an empty array, so in practice ShowNotes decides on the length alone.
        /// </summary>
        public string[] Notes => model.Notes ?? new string[0];
        public bool ShowNotes => Notes != null && Notes.Length != 0;
        public MeteringDeviceViewModel[] MeteringDevices
        {
            get => meteringDevices;
            set => SetProperty(ref meteringDevices, value);
        }

        public MeteringDeviceValuesHistoryViewModel(Api api, string addres, MeteringDevicesValuesHistory model)
        {
            this.model = model;
            Addres = addres;
            MeteringDevices = model.MeteringDevices.Select(d => new MeteringDeviceViewModel(d)).ToArray();
        }
    }
}
