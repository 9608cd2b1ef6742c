/*
 * Shows one login view at a time in a Xamarin.Forms Shell. LoginPageContentSwitcher holds
 * LoginPageContent entries, each pairing a LoginStates value with a ShellSection, and sets
 * CurrentItem to the entry matching its own State. It re-selects whenever State changes or
 * Contents is replaced.
 */
using Xamarin.Forms;
using System.Linq;
using System.Collections.Generic;
using SELTEVO.MobileApps.Models;

namespace SELTEVO.MobileApps.Pages
{
    public class LoginPageContentSwitcher : ShellItem 
    {
        List<LoginPageContent> contents;

        /// <summary>
        /// Without this callback, a bound State change would leave the displayed section unchanged.
        /// </summary>
        public static BindableProperty StateProperty = BindableProperty.Create(nameof(State), typeof(LoginStates), typeof(LoginPageContentSwitcher), default(LoginStates), BindingMode.OneWay, propertyChanged: (obj, oldValue, newValue) =>
        {
            LoginPageContentSwitcher content = (LoginPageContentSwitcher)obj;
            LoginStates state = (LoginStates)newValue;

            content.SwitchContent(state);
        });
        

        public LoginStates State
        {
            get => (LoginStates)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        public List<LoginPageContent> Contents 
        { 
            // Creates the list on first read, so items added in XAML land in it, but adding items
            // does not re-run the switch.
            get => contents ??= new List<LoginPageContent>(); 
            set
            {
                contents = value;
                
                OnPropertyChanged(nameof(Contents));
                // Replacing the list re-applies the current State, since the matching entry may
                // differ.
                SwitchContent(State);
            }
        }

        public void SwitchContent(LoginStates state)
        {
            // When several entries share a state, the first wins; when none match, CurrentItem
            // becomes null.
            CurrentItem = Contents?.FirstOrDefault(c => c.State == state)?.Content;

            OnPropertyChanged(nameof(CurrentItem));
        }
    }

    /// <summary>
    /// Lets a XAML child element fill Content directly.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class LoginPageContent : ShellSection
    {
        public static BindableProperty StateProperty = BindableProperty.Create(nameof(State), typeof(LoginStates), typeof(LoginPageContent), default(LoginStates), BindingMode.OneWay, null);

        public LoginStates State 
        {
            get => (LoginStates)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }
        public ShellSection Content { get; set; }
    }
}
