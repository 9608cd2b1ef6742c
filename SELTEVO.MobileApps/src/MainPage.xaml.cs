/*
 * A Shell page that builds its XAML-defined layout on construction and keeps the login service
 * passed in by its creator.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using SELTEVO.MobileApps.Services;
using SELTEVO.MobileApps.Views;

namespace SELTEVO.MobileApps
{
    public partial class MainPage : Shell
    {
        private readonly LoginService loginService;

        /// <summary>
        /// Static, so one value is shared by every MainPage instance.
        /// </summary>
        public static double TabHeight { get; set; }
        public String[] Routes = new String[] { };
        public MainPage(LoginService loginService)
        {
            InitializeComponent();
            this.loginService = loginService;
        }
    }
}
