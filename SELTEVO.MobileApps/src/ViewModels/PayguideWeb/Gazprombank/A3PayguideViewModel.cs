/*
 * Shows a provider payment page in a web view and closes it when the page returns. The page
 * address is built from the model's base URL, provider and personal account, and it carries a
 * fixed return address set in the constructor. When the web view navigates to exactly that
 * address, Navigating calls Navigator.PopAsync twice.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using System;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels.PayguideWeb.Gazprombank
{
    public class A3PayguideViewModel : IWebViewModel
    {
        readonly A3Payguide model;
        readonly string back_url_s;

        public string Title { get; }
        public string Sourse
        {
            get
            {
                return model.baseUrl + "/provider/" + model.provider + "?" +
                    $"_PERSONAL_ACCOUNT={model.personalAccount}&lk=" +
                    $"&back_url={back_url_s}&back_title=Назад";
            }
        }

        public A3PayguideViewModel(string title, A3Payguide model)
        {
            this.Title = title;
            this.model = model;
            this.back_url_s = "https://www.billing-center.example/";
        }
        public async void Navigating(object sender, WebNavigatingEventArgs e)
        {
            // The comparison is an exact string match, so a return address with extra query text
            // or different letter case does not trigger the pops.
            if (e.Url.Equals(back_url_s))
            {
                await Navigator.PopAsync(true);
                await Navigator.PopAsync(true);


            }

        }
    }
}
