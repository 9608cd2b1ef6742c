/*
 * Loads the latest readings of one metering point, grouped by tariff zone, and collects photos to
 * attach. LoadContent requests the readings as of now and wraps each reading in a
 * SendMetterValueViewModel. These are grouped by tariff zone caption into TariffZoneViewModels,
 * which fill Values. The reading view models convert raw stored values to and from the display
 * scale given by ScaleSetting, and they write edits back into the wrapped MeterpointReading. Each
 * picked or captured photo becomes an ImageViewModel that holds a callback to remove itself from
 * Images.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using ApiClasses.Piramida;

using SELTEVO.ApiClasses;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class SendMetterValuesViewModel : BaseViewModel, IPageBindingContent
    {
        readonly AbonentClientApi client;

        readonly ScaleSetting scaleSetting;
        readonly MetterPoint metterPoint;

        public SendMetterValuesViewModel(AbonentClientApi client, ScaleSetting scaleSetting, MetterPoint metterPoint)
        {
            this.client = client;
            this.scaleSetting = scaleSetting;
            this.metterPoint = metterPoint;
        }

        ObservableCollection<TariffZoneViewModel> values;
        public ObservableCollection<TariffZoneViewModel> Values
        {
            get
            {
                return values;
            }
            set
            {
                SetProperty(ref values, value);
            }
        }

        ObservableCollection<ImageViewModel> images;
        public ObservableCollection<ImageViewModel> Images
        {
            get
            {
                // The collection is created lazily, so the photo commands can add to it before
                // anything has been assigned.
                return images ?? (images = new ObservableCollection<ImageViewModel>());
            }
            set
            {
                SetProperty(ref images, value);
            }
        }

        public async Task LoadContent()
        {
            await LoadingAction(new CancellationTokenSource(), async (token) => 
                await client.GetMeterpointReadings(token, DateTime.Now, metterPoint.id), async (lastValues) =>
                {
                    // Readings are grouped by the caption of their tariff zone, not by its id. For
                    // example, three readings where two map to caption A and one to caption B give
                    // two zones holding two readings and one reading. Zones with the same caption
                    // but different ids fall into one group.
                    var zones = lastValues.readings.Select(r => new SendMetterValueViewModel(lastValues.parameters, lastValues.tariffZones, r, scaleSetting))
                                                   .GroupBy(r => r.TariffZoneCaption)
                                                   .Select(g => new TariffZoneViewModel(g.Key, g)).ToArray();

                    Values = new ObservableCollection<TariffZoneViewModel>(zones);
                });
        }

        ICommand addImage;
        public ICommand AddImage => addImage ?? (addImage = new Command(async () =>
        {
            var image = await CameraMeneger.PickPhoto();

            // Images.Remove is passed as the callback, so the image's own Remove command takes it
            // out of this collection.
            Images.Add(new ImageViewModel(image.Data, Images.Remove));
        }));

        ICommand makePhoto;
        public ICommand MakePhoto => makePhoto ?? (makePhoto = new Command(async () => 
        {
            var image = await CameraMeneger.MakePhoto();

            Images.Add(new ImageViewModel(image.Data, Images.Remove));
        }));

        ICommand load;
        public ICommand Load => load ?? (load = new Command(async () => await LoadContent()));
    }

    /// <summary>
    /// Wraps the raw bytes of a photo for display. It also removes itself through the delegate
    /// supplied by its owner.
    /// </summary>
    public class ImageViewModel
    {
        readonly Func<ImageViewModel, bool> removeItem;

        public readonly byte[] Raw;

        /// <summary>
        /// Each time the stream is requested, GetFileStream opens a new MemoryStream over the same
        /// bytes. The image can therefore be loaded again after a previous stream was consumed.
        /// </summary>
        public ImageSource Source => ImageSource.FromStream(GetFileStream);

        public ImageViewModel(byte[] raw, Func<ImageViewModel, bool> removeItem)
        {
            this.Raw = raw;
            this.removeItem = removeItem;
        }

        Stream GetFileStream()
        {
            return new MemoryStream(Raw);
        }

        ICommand remove;
        public ICommand Remove => remove ?? (remove = new Command(async () =>
        {
            removeItem?.Invoke(this);
        }));
    }

    /// <summary>
    /// Holds the readings that share one tariff zone caption. It is built once, and its collection
    /// reference never changes.
    /// </summary>
    public class TariffZoneViewModel
    {
        public TariffZoneViewModel(string caption, IEnumerable<SendMetterValueViewModel> values)
        {
            Caption = caption;
            Values = new ObservableCollection<SendMetterValueViewModel>(values);
        }

        public string Caption { get; }
        public ObservableCollection<SendMetterValueViewModel> Values { get; }
    }

    /// <summary>
    /// Presents one raw reading in display units and writes edits back into the same
    /// MeterpointReading object.
    /// </summary>
    public class SendMetterValueViewModel : BaseViewModel
    {
        readonly Parameter[] parameters;
        readonly TariffZone[] tariffZones;
        readonly ScaleSetting scaleSetting;

        public SendMetterValueViewModel(Parameter[] parameters, TariffZone[] tariffZones, MeterpointReading value, ScaleSetting scaleSetting)
        {
            this.parameters = parameters;
            this.tariffZones = tariffZones;

            Value = value;
            this.scaleSetting = scaleSetting;
        }

        public MeterpointReading Value { get; }

        /// <summary>
        /// A new CurrentReading is built on every access. It carries the raw, unscaled
        /// currentValue, so it reflects the latest edit made through CurrentValue.
        /// </summary>
        public CurrentReading Current => new CurrentReading
        {
            parameterId = Value.parameterId,
            tariffZoneId = Value.tariffZoneId,
            currentValue = Value.currentValue
        };

        /// <summary>
        /// True when the last value or its date is missing, or when the date equals DateTime's
        /// default value.
        /// </summary>
        public bool HasNoData => !(LastValue.HasValue && LastValueDate.HasValue) || LastValueDate.Value == default;

        public decimal? CurrentValue
        {
            get
            {
                // FloatToScale converts the stored value for display. The setter applies the
                // inverse, FloatFromScale, before storing, so the reading always holds the raw
                // value.
                return Extentions.FloatToScale(Value.currentValue, scaleSetting);
            }
            set
            {
                Value.currentValue = Extentions.FloatFromScale(value, scaleSetting);
                OnPropertyChanged(nameof(CurrentValue));
            }
        }

        public decimal? LastValue
        {
            get
            {
                return Extentions.FloatToScale(Value.lastValue, scaleSetting);
            }
            set
            {
                Value.lastValue = Extentions.FloatFromScale(value, scaleSetting);
                OnPropertyChanged(nameof(LastValue));
            }
        }

        public DateTime? LastValueDate
        {
            get
            {
                return Value.lastValueDate;
            }
            set
            {
                Value.lastValueDate = value;
                OnPropertyChanged(nameof(LastValueDate));
            }
        }

        /// <summary>
        /// First throws InvalidOperationException if no parameter has the reading's parameterId.
        /// The same applies to MeterUnit and TariffZoneCaption.
        /// </summary>
        public string ParameterCaption => parameters.First(p => p.id == Value.parameterId).caption;

        public string MeterUnit
        {
            get
            {
                var param = parameters.First(p => p.id == Value.parameterId);

                // The scale prefix is joined to the unit with no separator.
                return scaleSetting.measurePrefixItem + param.measureUnit;
            }
        }

        public string TariffZoneCaption => tariffZones.First(p => p.id == Value.tariffZoneId).caption;
    }
}
