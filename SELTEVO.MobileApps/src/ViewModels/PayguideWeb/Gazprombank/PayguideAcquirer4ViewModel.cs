/*
 * Builds the address of an acquiring payment form from the model's merchant, notification e-mail,
 * order and account fields. It passes the form two return addresses, one for success and one for
 * failure. A web view loads Sourse and forwards each navigation to Navigating, which calls
 * Navigator.PopAsync once when the page heads to either return address.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using System;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels.PayguideWeb.Gazprombank
{
    public class PayguideAcquirer4ViewModel : IWebViewModel
    {
        readonly GazprombankPayguideAcquirer4 model;
        readonly string back_url_s;
        readonly string back_url_f;
        public string Title { get; }
        public string Sourse
        {
            get
            {
                // Parameter names such as o.order_id and o.sch1 to o.sch8 go to the form as
                // written. Model values are inserted without escaping, so an empty value yields an
                // empty parameter such as o.sch3=&.
                return model.baseUrl + "?" +
                    $"lang=RU&merch_id={model.merch_id}&" +
                    $"back_url_s={back_url_s}&" +
                    $"notify_email={model.informedEmail}&" +
                    $"back_url_f={back_url_f}&" +
                    $"o.order_id={model.o_order_id}&" +
                    $"o.ls={model.o_ls}&" +
                    $"o.fin_period={model.o_fin_period}&" +
                    $"o.payment_type={model.o_payment_type}&" +
                    $"o.sch1={model.o_sch1}&" +
                    $"o.sch2={model.o_sch2}&" +
                    $"o.sch3={model.o_sch3}&" +
                    $"o.sch4={model.o_sch4}&" +
                    $"o.sch5={model.o_sch5}&" +
                    $"o.sch6={model.o_sch6}&" +
                    $"o.sch7={model.o_sch7}&" +
                    $"o.sch8={model.o_sch8}";
            }
        }

        public PayguideAcquirer4ViewModel(string title, GazprombankPayguideAcquirer4 model)
        {
            this.Title = title;
            this.model = model;
            this.back_url_s = "https://www.billing-center.example/";
            this.back_url_f = "https://www.billing-center.example/paybyvisa/fail/";
        }
        public async void Navigating(object sender, WebNavigatingEventArgs e)
        {
            // The two checks are independent. Because the success and failure addresses differ,
            // one navigation can match at most one of them.
            if (e.Url.Equals(back_url_s))
            {
                await Navigator.PopAsync(true);
            }
            if (e.Url.Equals(back_url_f))
            {
                await Navigator.PopAsync(true);
            }
        }
    }
}
