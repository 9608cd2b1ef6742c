/*
 * Wraps one meter for entering and sending a reading. The owner supplies the API, a sent-today
 * check and a reload function, and the entered reading is mirrored into the model's string field,
 * which the send call posts.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class SendMeteringDeviceValuesViewModel : MeteringDeviceViewModel
    {
        private readonly Api api;
        private readonly Func<MeteringDevice, bool> wasSendToday;
        private readonly Func<Action, Task> reload;

        /// <summary>
        /// Evaluated through the owner's check on every read, so a change must be raised
        /// explicitly, as RefreshState and the reload callback do.
        /// </summary>
        public bool WasSendToday => wasSendToday(model);

        public void RefreshState(States state)
        {
            State = state;
            OnPropertyChanged(nameof(WasSendToday));
            OnPropertyChanged(nameof(State));
        }

        public MessagePageButton[] MessagePageButtons
        {
            get
            {
                // A new button array is built on each read. The send button first closes the modal
                // dialog, then posts the model and shows the server text. Last, it asks the owner
                // to reload and re-raises WasSendToday when that finishes.
                return new MessagePageButton[]
                {
                    new MessagePageButton("Передать", async () =>
                    {
                        await Navigator.PopModalAsync(true);

                        await GlobalLoadingAction(new CancellationTokenSource(), async token =>
                        {
                            return await api.SendMeteringDevicesValues(token, model);
                        }, async text => 
                        {
                            await Navigator.MessagePage("Передача показаний", text);

                            await reload.Invoke(()=> OnPropertyChanged(nameof(WasSendToday)));
                        });
                    }),
                    MessagePageButton.Close()
                };
            }
        }

        decimal? newValue;

        /// <summary>
        /// A null reading is stored in the model as an empty string, since Nullable.ToString
        /// returns that.
        /// </summary>
        public decimal? NewValue { get => newValue; set { SetProperty(ref newValue, value); model.NewValue = value.ToString(); } }

        public SendMeteringDeviceValuesViewModel(Api api, MeteringDevice model, Func<MeteringDevice, bool> wasSendToday, Func<Action, Task> reload) : base(model)
        {
            State = States.Loading;

            this.api = api;
            this.wasSendToday = wasSendToday;
            this.reload = reload;
            NewValue = model.NewValue?.TryParseDecimal();
        }
    }
}
