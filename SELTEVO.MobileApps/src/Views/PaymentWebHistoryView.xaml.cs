/*
 * Code-behind for a payment history page that loads its layout and offers a code-built group
 * template whose labels and nested list bind by property name to PaymentWebHistoryGroupViewModel.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentWebHistoryView : ExtendedContentPage
    {
        /// <summary>
        /// Page binds by name against PaymentsWebHistorysViewModel; BindingContext must be that
        /// type.
        /// </summary>
        public PaymentWebHistoryView()
        {
            // Builds the page in code; its content stays empty until this runs.
            InitializeComponent();
        }

        private static DataTemplate CreateGroupTemplate()
        {
            // The factory runs once per group item, so each group gets its own set of controls
            // rather than sharing one instance.
            return new DataTemplate(() =>
            {
                var monthLabel = new Label();
                // Binding paths name PaymentWebHistoryGroupViewModel properties, so an item of
                // another type shows blank labels.
                monthLabel.SetBinding(Label.TextProperty, nameof(PaymentWebHistoryGroupViewModel.Month), BindingMode.OneWay);

                var addressLabel = new Label();
                addressLabel.SetBinding(Label.TextProperty, nameof(PaymentWebHistoryGroupViewModel.Addres));

                var occIdLabel = new Label();
                occIdLabel.SetBinding(Label.TextProperty, nameof(PaymentWebHistoryGroupViewModel.OccId));

                var finNameLabel = new Label();
                finNameLabel.SetBinding(Label.TextProperty, nameof(PaymentWebHistoryGroupViewModel.FinName));

                var periodsLayout = new StackLayout();
                // FinPeriods fills this nested layout's children through BindableLayout, so the
                // list follows that group's period collection.
                periodsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(PaymentWebHistoryGroupViewModel.FinPeriods));

                // Children stack top to bottom as month, Addres, OccId, FinName, then the periods
                // list.
                return new StackLayout
                {
                    Children = { monthLabel, addressLabel, occIdLabel, finNameLabel, periodsLayout }
                };
            });
        }
    }
}
