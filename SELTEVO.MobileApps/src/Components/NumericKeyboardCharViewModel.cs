/*
 * Holds one character slot of a numeric keyboard display. Setting the symbol derives the slot's
 * state, and setting the state raises change notices, so bindings to Symbol, State and IsFilled
 * refresh together.
 */
using SELTEVO.MobileApps.ViewModels;

namespace SELTEVO.MobileApps.Components
{
    /// <summary>
    /// Blank or null symbols make the slot empty, others busy; IsFilled reports busy.
    /// </summary>
    public class NumericKeyboardCharViewModel : BaseViewModel
    {
        string symbol;
        NumericKeyboardCharState state;

        public string Symbol
        {
            get => symbol;
            set
            {
                SetProperty(ref symbol, value);

                State = string.IsNullOrWhiteSpace(value) ? NumericKeyboardCharState.empty : NumericKeyboardCharState.busy;
            }
        }

        public NumericKeyboardCharState State
        {
            get => state;
            set
            {
                SetProperty(ref state, value);

                // IsFilled has no setter of its own, so its change notice is raised here whenever
                // State is assigned, including the assignment made by Symbol.
                OnPropertyChanged(nameof(IsFilled));
            }
        }

        public bool IsFilled => State == NumericKeyboardCharState.busy;
    }
}
