/*
 * Wraps one receipt line for display, passing most values straight through from the
 * PaymentReceiptDetals model and formatting the sum as text. CurrentSum starts as a copy of the
 * model's sum but is a separate, change-notifying value, so editing it leaves model.Summ and the
 * Summ text as they were. FinName is fixed when the object is built.
 */
using SELTEVO.ApiClasses;
using System;

namespace SELTEVO.MobileApps.ViewModels
{
    public class PaymentReceiptDetalsViewModel : BaseViewModel
    {
        protected readonly PaymentReceiptDetals model;

        private string finName;
        private decimal currentSumm;

        public string OrganizationName
        {
            get
            {
                return model.OrganizationName;
            }
        }

        public string Summ
        {
            get
            {
                // Rounds to two places and then formats with "0.00", so 1234.567 becomes "1234.57"
                // and 5 becomes "5.00". The pattern adds no group separators, and the decimal mark
                // follows the current culture.
                return Math.Round(model.Summ, 2).ToString("0.00");
            }
        }

        public decimal CurrentSum
        {
            get
            {
                return currentSumm;
            }
            set
            {
                SetProperty(ref currentSumm, value);
            }
        }

        public string ServiceTypeId
        {
            get
            {
                return model.TypeId.ToString();
            }
        }

        public string OrganizationInn
        {
            get
            {
                return model.OrganizationInn;
            }
        }

        public string FinName
        {
            get =>finName;
            private set
            {
                finName = value;
            }
        }

        public PaidPlatformDetals PaidPlatformDetals
        {
            get
            {
                return model.PaidPlatform;
            }
        }

        public PaidPlatforms PaidPlatform
        {
            get
            {
                // Falls back to PaidPlatforms.None when the line has no paid platform.
                return model.PaidPlatform?.Type??PaidPlatforms.None;
            }
        }

        public MeteringDevice[] MeteringDevices
        {
            get
            {
                return model.MeteringDevices;
            }
        }

        public bool HasMeterPoints
        {
            get
            {
                // False both when the array is null and when it is empty, so views can bind to
                // this without a null check.
                return MeteringDevices != null && MeteringDevices.Length > 0;
            }
        }

        public PaymentReceiptDetalsViewModel(PaymentReceiptDetals model, string finName)
        {
            // The model is read at once below, so passing null throws a NullReferenceException.
            this.model = model;
            FinName = finName;
            // Assigned through the property setter so that the initial value also raises a change
            // notification.
            CurrentSum = model.Summ;
        }
    }

}
