/*
 * Loads the description shown for a paid platform. LoadContent requests JSON, turns it into a
 * paragraph tree wrapped in ParagrathViewModel and publishes that as Root. Meanwhile State moves
 * from Loading to Normal on success, or to LoadError on any failure.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class PaidPlatformDescriptionViewModel : BaseViewModel, IPageBindingContent
    {
        readonly string baseUrl;
        readonly string descriptionUrl;
        ParagrathViewModel root;
        public ParagrathViewModel Root
        {
            get => root; set => SetProperty(ref root, value);
        }
        /// <summary>
        /// State starts as Loading so the page shows its busy view before LoadContent is first
        /// called.
        /// </summary>
        public PaidPlatformDescriptionViewModel(string baseUrl, string descriptionUrl)
        {
            State = States.Loading;
            this.baseUrl = baseUrl;
            this.descriptionUrl = descriptionUrl;
        }


        public async Task LoadContent()
        {
            State = States.Loading;

            var handler = new HttpClientHandler();
            var client = new HttpClient(handler);

            // The two parts are joined exactly as given, with no separator added between them.
            var uri = baseUrl + descriptionUrl;

            try
            {
                var response = await client.GetAsync(uri);
                if (!response.IsSuccessStatusCode)
                    State = States.LoadError;
                else
                {
                    var json = await response.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<paragraph>(json);
                    Root = new ParagrathViewModel(baseUrl, result);
                    // Root is set before the short pause, and State switches to Normal only after
                    // it.
                    await Task.Delay(200);
                    State = States.Normal;
                }
            }
            catch (Exception)
            {
                // A failed request or an unreadable answer shows the load error.
                State = States.LoadError;
            }
            finally
            {
                client.Dispose();
            }
        }
    }
}
