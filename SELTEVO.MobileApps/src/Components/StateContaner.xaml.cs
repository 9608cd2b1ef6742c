/*
 * Wraps a caller-supplied view and exposes a bindable State and a TryAgain command alongside it.
 */
using SELTEVO.MobileApps.Models;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ContentProperty(nameof(ViewContent))]
    public partial class StateContaner : ContentView
    {
        View viewContent;
        ICommand tryAgain;

        /// <summary>
        /// State lives in the bindable-property system, so it can be data-bound and styled, unlike
        /// the two plain fields above.
        /// </summary>
        public static readonly BindableProperty StateProperty =
            BindableProperty.Create(nameof(State), typeof(States), typeof(StateContaner), null);

        /// <summary>
        /// ContentProperty makes XAML children written inside the control land here.
        /// </summary>
        public View ViewContent
        {
            get => viewContent;
            set
            {
                viewContent = value;
                // Raising the notification lets bindings to ViewContent refresh when the content
                // is replaced.
                OnPropertyChanged(nameof(ViewContent));
            }
        }

        public States State
        {
            get => (States)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        public ICommand TryAgain
        {
            get => tryAgain;
            set => tryAgain = value;
        }

        public StateContaner()
        {
            InitializeComponent();
        }
    }
}
