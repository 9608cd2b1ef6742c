using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using Xamarin.CommunityToolkit.UI.Views;
using SELTEVO.MobileApps.Components;
using SELTEVO.MobileApps.Extensions;
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Components.Convertors;
using SELTEVO.MobileApps.Views;
using SELTEVO.MobileApps.ViewModels.PayguideWeb;
using FuncAndAction;

namespace SELTEVO.MobileApps.ViewModels
{
    public class SavedCardViewModel
    {
        public SavedCard model { get; }

        public string CardPanAnonym
        {
            get { return model.CardPanAnonym; }
        }

        public string Pan
        {
            get { 
                var pan = CardPanAnonym;
                // Keeps the last four characters, e.g. "4276********1234" gives "1234"; throws
                // when the string is shorter than four.
                return pan.Substring(pan.Length-4);
            }
        }

        public SavedCardViewModel(SavedCard model)
        {
            this.model = model;
        }
    }
}
