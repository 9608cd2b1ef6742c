/*
 * Holds two web view models with fixed titles and an empty Navigating handler. One opens the /el
 * path under the configured API base URL; the other opens a fixed test address.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Models.ApiOptions;
using SELTEVO.MobileApps.ViewModels.PayguideWeb.Gazprombank;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels.PayguideWeb.Gazprombank
{
    public class PiramidaWebPage : IWebViewModel
    {
        public string Title
        {
            get { return "Учет электроэнергии"; }
        }
        public string Sourse
        {
            // BaseUrl is used as it stands. It needs no trailing slash for the result to have a
            // single separator before el.
            get { return apiOptions.BaseUrl + "/el"; }
           
        }

        readonly IApiOptions apiOptions;
        public PiramidaWebPage(IApiOptions apiOptions)
        {
            this.apiOptions = apiOptions;
        }

        public void Navigating(object sender, WebNavigatingEventArgs e)
        {

        }
    }

    public class TestWebPage : IWebViewModel
    {
        public string Title
        {
            get { return "Тест"; }
        }
        public string Sourse
        {
            get { return "https://www.billing-center.example/"; } 
        }

        public void Navigating(object sender, WebNavigatingEventArgs e)
        {

        }
    }
}
