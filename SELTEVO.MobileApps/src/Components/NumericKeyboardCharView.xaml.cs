/*
 * A frame for one character cell of a numeric keyboard display that holds a bindable Symbol and
 * State, where each change of Symbol recomputes State, so a binding only needs to supply the
 * symbol.
 */
namespace SELTEVO.MobileApps.Components
{
    using Xamarin.Forms.Xaml;

    using System.Runtime.CompilerServices;
    using Xamarin.Forms;

    public class NumericKeyboardCharView : Frame
    {
        public NumericKeyboardCharState State
        {
            get => (NumericKeyboardCharState)GetValue(StateProperty);
            set
            {
                SetValue(StateProperty, value);
                // With no argument, OnPropertyChanged takes the caller's name, State, so listeners
                // are notified from this setter as well.
                OnPropertyChanged();
            }
        }

        public string Symbol
        {
            get => (string)GetValue(SymbolProperty);
            set
            {
                SetValue(SymbolProperty, value);
                OnPropertyChanged();
            }
        }

        public NumericKeyboardCharView()
        {
        }

        /// <summary>
        /// TwoWay by default, so a State computed from Symbol is written back to any bound source
        /// property.
        /// </summary>
        public static BindableProperty StateProperty = BindableProperty.Create(
            nameof(State),
            typeof(NumericKeyboardCharState),
            typeof(NumericKeyboardCharView),
            defaultBindingMode: BindingMode.TwoWay);

        public static BindableProperty SymbolProperty = BindableProperty.Create(
            nameof(Symbol),
            typeof(string),
            typeof(NumericKeyboardCharView),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (obj, oldValue, newValue) =>
            {
                if (obj is NumericKeyboardCharView view)
                {
                    // Symbol "5" yields Filled, while null, "" or " " yields Empty.
                    view.State = string.IsNullOrWhiteSpace(newValue?.ToString()) ? NumericKeyboardCharState.Empty : NumericKeyboardCharState.Filled;
                }
            });

    }
}
