/*
 * Chooses the payment web view model by the static type of the data through two Create overloads.
 * Each overload only passes the title and data to the matching constructor.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.ViewModels.PayguideWeb.Gazprombank;

namespace SELTEVO.MobileApps.ViewModels.PayguideWeb
{
    public class PayguideWebViewFuctory
    {
        public static PayguideAcquirer4ViewModel Create(string title, GazprombankPayguideAcquirer4 data)
        {
            return new PayguideAcquirer4ViewModel(title, data);
        }

        public static A3PayguideViewModel Create(string title, A3Payguide data)
        {
            return new A3PayguideViewModel(title, data);
        }
    }
}
