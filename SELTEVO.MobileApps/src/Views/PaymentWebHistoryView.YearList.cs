/*
 * Supplies the payment history page with a list of year strings, computed once when each page
 * instance is created.
 */
using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;

namespace SELTEVO.MobileApps.Views
{
    public partial class PaymentWebHistoryView : ExtendedContentPage
    {
        /// <summary>
        /// Holds the current local year and the two years before it, newest first, as strings: a
        /// page built in year Y lists Y, Y-1, Y-2.
        /// </summary>
        public List<string> YearList { get; set; } = new List<string>(new string[] 
        {
            System.DateTime.Now.Year.ToString(),
            (System.DateTime.Now.Year - 1).ToString(),
            (System.DateTime.Now.Year - 2).ToString()
        });
    }
}
