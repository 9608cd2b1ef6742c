using SELTEVO.MobileApps.ViewModels;

namespace SELTEVO.MobileApps.Components
{
    /// <summary>
    /// Blank or null symbols cast to enum value 0, others to 1; reordering the enum members changes
    /// what IsFilled reports.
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

                State = (NumericKeyboardCharState)(string.IsNullOrWhiteSpace(value) ? 0 : 1);
            }
        }

        public NumericKeyboardCharState State
        {
            get => state;
            set
            {
                SetProperty(ref state, value);

                // IsFilled is derived from State, so bindings need this explicit notice.
                OnPropertyChanged(nameof(IsFilled));
            }
        }

        public bool IsFilled => State == NumericKeyboardCharState.busy;
    }
}
