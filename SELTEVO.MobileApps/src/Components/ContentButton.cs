/*
 * Turns any content into a tappable control. A tap gesture runs Command with CommandParameter, and
 * IsEnabled follows the command's CanExecute. When Command is replaced, the CanExecuteChanged
 * subscription moves from the old command to the new one. Changing either Command or
 * CommandParameter re-reads CanExecute at once, so the enabled state is current without waiting
 * for the command to raise its event.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    /// <summary>
    /// Any content that runs Command with CommandParameter on a tap; disabled while the command
    /// cannot execute.
    /// </summary>
    public class ContentButton : ContentView
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command),
            typeof(ICommand),
            typeof(ContentButton),
            null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var button = (ContentButton)bindable;
                // Dropping the handler from the replaced command stops that command from changing
                // this button's IsEnabled after it is gone.
                if (oldValue is ICommand oldCommand)
                    oldCommand.CanExecuteChanged -= button.CommandCanExecuteChanged;
                if (newValue is ICommand newCommand)
                    newCommand.CanExecuteChanged += button.CommandCanExecuteChanged;
                // Re-evaluates right away for the new command; with no command at all, the button
                // ends up enabled.
                button.CommandCanExecuteChanged(button, EventArgs.Empty);
            });

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            nameof(CommandParameter),
            typeof(object),
            typeof(ContentButton),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((ContentButton)bindable).CommandCanExecuteChanged(bindable, EventArgs.Empty));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public ContentButton()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                // Checks CanExecute again at tap time, so a command whose state changed without
                // raising its event is still not run.
                if (IsEnabled && Command?.CanExecute(CommandParameter) == true)
                    Command.Execute(CommandParameter);
            };
            GestureRecognizers.Add(tap);
        }

        private void CommandCanExecuteChanged(object sender, EventArgs e)
        {
            // A null Command gives true, so a button with no command stays enabled even though a
            // tap then does nothing.
            IsEnabled = Command?.CanExecute(CommandParameter) ?? true;
        }
    }
}
