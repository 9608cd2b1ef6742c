/*
 * A XAML markup extension that concatenates up to ten bindable strings, S1 through S10, into one
 * text. Each slot is a BindableProperty whose change callback raises PropertyChanged for the
 * computed Result property rather than for the slot itself. ProvideValue returns the string as it
 * stands when it is called. After that, later slot changes reach listeners only through the Result
 * notification.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Components
{
    public class JoinStringsExtension : BindableObject, IMarkupExtension<string>, INotifyPropertyChanged
    {
        /// <summary>
        /// Listeners on this event receive the "Result" notifications raised by ChangeParth
        /// whenever any of the ten slots changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name when no argument is given, but
        /// ChangeParth always passes "Result" explicitly.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// All ten slots share the same setup: string type, null default, OneWay binding and the
        /// ChangeParth callback. Adding an eleventh slot means repeating this pattern and also
        /// adding it to Result.
        /// </summary>
        public static BindableProperty S1Property = BindableProperty.Create(nameof(S1), typeof(string), typeof(JoinStringsExtension), null, BindingMode.OneWay, propertyChanged: ChangeParth);
        public static BindableProperty S2Property = BindableProperty.Create(nameof(S2), typeof(string), typeof(JoinStringsExtension), null, BindingMode.OneWay, propertyChanged: ChangeParth);
        public static BindableProperty S3Property = BindableProperty.Create(nameof(S3), typeof(string), typeof(JoinStringsExtension), null, BindingMode.OneWay, propertyChanged: ChangeParth);
        public static BindableProperty S4Property = BindableProperty.Create(nameof(S4), typeof(string), typeof(JoinStringsExtension), null, BindingMode.OneWay, propertyChanged: ChangeParth);
        public static BindableProperty S5Property = BindableProperty.Create(nameof(S5), typeof(string), typeof(JoinStringsExtension), null, BindingMode.OneWay, propertyChanged: ChangeParth);
        public static BindableProperty S6Property = BindableProperty.Create(nameof(S6), typeof(string), typeof(JoinStringsExtension), null, BindingMode.OneWay, propertyChanged: ChangeParth);
        public static BindableProperty S7Property = BindableProperty.Create(nameof(S7), typeof(string), typeof(JoinStringsExtension), null, BindingMode.OneWay, propertyChanged: ChangeParth);
        public static BindableProperty S8Property = BindableProperty.Create(nameof(S8), typeof(string), typeof(JoinStringsExtension), null, BindingMode.OneWay, propertyChanged: ChangeParth);
        public static BindableProperty S9Property = BindableProperty.Create(nameof(S9), typeof(string), typeof(JoinStringsExtension), null, BindingMode.OneWay, propertyChanged: ChangeParth);
        public static BindableProperty S10Property = BindableProperty.Create(nameof(S10), typeof(string), typeof(JoinStringsExtension), null, BindingMode.OneWay, propertyChanged: ChangeParth);

        public string S1 { get => (string)GetValue(S1Property); set => SetValue(S1Property, value); }
        public string S2 { get => (string)GetValue(S2Property); set => SetValue(S2Property, value); }
        public string S3 { get => (string)GetValue(S3Property); set => SetValue(S3Property, value); }
        public string S4 { get => (string)GetValue(S4Property); set => SetValue(S4Property, value); }
        public string S5 { get => (string)GetValue(S5Property); set => SetValue(S5Property, value); }
        public string S6 { get => (string)GetValue(S6Property); set => SetValue(S6Property, value); }
        public string S7 { get => (string)GetValue(S7Property); set => SetValue(S7Property, value); }
        public string S8 { get => (string)GetValue(S8Property); set => SetValue(S8Property, value); }
        public string S9 { get => (string)GetValue(S9Property); set => SetValue(S9Property, value); }
        public string S10 { get => (string)GetValue(S10Property); set => SetValue(S10Property, value); }

        /// <summary>
        /// The old and new values are ignored because Result is recomputed from all ten slots on
        /// every read. Only the Result notification is needed.
        /// </summary>
        private static void ChangeParth(BindableObject bindable, object oldValue, object newValue) => ((JoinStringsExtension)bindable).OnPropertyChanged("Result");

        public string Result
        {
            // Null slots format as empty text, so S1 = "Hello, ", S2 = null and S3 = "World" give
            // "Hello, World". All slots null give "".
            get => $"{S1}{S2}{S3}{S4}{S5}{S6}{S7}{S8}{S9}{S10}";
        }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            // This returns a plain string snapshot of Result at the moment of the call.
            return Result;
        }

        /// <summary>
        /// The non-generic interface member forwards to the typed overload, so callers get the same
        /// string through either interface.
        /// </summary>
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
