/*
 * Provides a PIN entry control: a row of character slots in Points kept in step with a Text
 * string, digit buttons that fill the next empty slot, a delete command, and an optional
 * fingerprint path that loads the stored PIN. Key presses write a slot first and then rebuild Text
 * from the slots. The Text property's change callback then writes each character back into the
 * slots and clears the rest, so both stay aligned. Limit sets how many slots exist and how long
 * Text may be. Each Text assignment runs OnTextChanged with the filled state, and runs OnEndInput
 * when the code first reaches Limit characters.
 */
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SELTEVO.MobileApps.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumericKeyboard : ContentView
    {

        /// <summary>
        /// Command run when the code is complete; the Text setter passes this control as its
        /// parameter, while the fingerprint path may pass null.
        /// </summary>
        public static readonly BindableProperty OnEndInputProperty =
       BindableProperty.Create(propertyName: "OnEndInput",
                               returnType: typeof(System.Windows.Input.ICommand),
                               declaringType: typeof(NumericKeyboard),
                               defaultValue: default(System.Windows.Input.ICommand),
                               propertyChanged: null);
        public ICommand OnEndInput
        {
            get => (ICommand)GetValue(OnEndInputProperty);
            set => SetValue(OnEndInputProperty, value);
        }


        public static readonly BindableProperty FilledProperty =
        BindableProperty.Create(propertyName: "Filled",
                                returnType: typeof(bool),
                                declaringType: typeof(NumericKeyboard),
                                defaultValue: default(bool),
                                defaultBindingMode: BindingMode.Default,
                                propertyChanged: null);
        /// <summary>
        /// Derived from Text and Limit rather than stored: true only when Text is non-blank and
        /// exactly Limit characters long, so assignments have no effect.
        /// </summary>
        public bool Filled
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Text))
                    return false;

                return Text.Length == Limit;
            }
            set
            {
            }
        }

        public static readonly BindableProperty TextProperty =
        BindableProperty.Create(propertyName: "Text",
                                returnType: typeof(string),
                                declaringType: typeof(NumericKeyboard),
                                defaultValue: "",
                                defaultBindingMode: BindingMode.TwoWay,
                                propertyChanged: (obj, oldValue, newValue) =>
                                {
                                    var that = (NumericKeyboard)obj;
                                    var newStr = (string)newValue;

                                    // Copies the text into the slots one character per slot: with
                                    // four slots and "12", slots 0 and 1 get "1" and "2" and slots
                                    // 2 and 3 are cleared. Characters beyond the slot count are
                                    // ignored, and blank text clears every slot.
                                    if (!string.IsNullOrWhiteSpace(newStr))
                                    {
                                        var i = 0;
                                        for (i = 0; i < newStr.Length && i < that.Points.Count; i++)
                                        {
                                            that.Points[i].Symbol = newStr[i].ToString();
                                        }
                                        for (int j = i; j < that.Points.Count; j++)
                                        {
                                            that.Points[j].Symbol = null;
                                        }
                                    }
                                    else
                                    {
                                        foreach (var item in that.Points)
                                        {
                                            item.Symbol = null;
                                        }
                                    }
                                });
        /// <summary>
        /// The constructor sizes Points from the default Limit (4); a new Limit adds or removes
        /// slots at the end.
        /// </summary>
        public int Limit
        {
            get => (int)GetValue(LimitProperty);
            set
            {
                // SetValue runs LimitProperty's change callback, which resizes Points before the
                // notifications below go out.
                SetValue(LimitProperty, value);
                OnPropertyChanged("Limit");
                OnPropertyChanged("Text");
                OnPropertyChanged("TextArr");
            }
        }
        public static readonly BindableProperty LimitProperty =
        BindableProperty.Create(propertyName: "Limit",
                                returnType: typeof(int),
                                declaringType: typeof(NumericKeyboard),
                                defaultValue: 4,
                                propertyChanged: (obj, oldValue, newValue) =>
                                {
                                    // For example, going from 4 to 6 appends two empty slots, and
                                    // going from 6 to 4 drops the last two along with any digits
                                    // they held.
                                    var points = ((NumericKeyboard)obj).Points;
                                    while (points.Count < (int)newValue)
                                        points.Add(new NumericKeyboardCharViewModel());
                                    while (points.Count > (int)newValue)
                                        points.RemoveAt(points.Count - 1);
                                });

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set
            {
                // Any exception in these steps, including one thrown by either command, is caught
                // and discarded, so the steps after it are skipped.
                try
                {
                    // Longer input is cut to Limit, e.g. "12345" with Limit 4 becomes "1234".
                    if (value.Length > Limit)
                        value = value.Substring(0, Limit);

                    // The old value is read before SetValue so the end-of-input check below can
                    // compare the lengths before and after.
                    var oldVal = (string)GetValue(TextProperty);
                    SetValue(TextProperty, value);
                    OnPropertyChanged("Text");
                    OnPropertyChanged("TextArr");
                    OnPropertyChanged("Filled");
                    // Runs on every assignment, even when the text has not changed, with the
                    // current Filled value as its parameter.
                    OnTextChanged?.Execute(Filled);

                    // OnEndInput fires only when the length crosses into Limit, e.g. "123" or no
                    // text at all to "1234", so setting a full code again does not fire it twice.
                    if (value.Length == Limit && (oldVal?.Length ?? 0) < Limit)
                        OnEndInput?.Execute(this);
                }
                catch
                {

                }
            }
        }

        public static readonly BindableProperty OnTextChangedProperty =
       BindableProperty.Create(propertyName: "OnTextChanged",
                               returnType: typeof(ICommand),
                               declaringType: typeof(NumericKeyboard),
                               defaultValue: default(ICommand),
                               propertyChanged: null);
        public ICommand OnTextChanged
        {
            get => (ICommand)GetValue(OnTextChangedProperty);
            set => SetValue(OnTextChangedProperty, value);
        }


        /// <summary>
        /// Index of the first slot with a blank symbol, scanning slots 0 to Limit-1. It returns
        /// Limit when all are filled or when reading a slot throws, e.g. Points shorter than Limit.
        /// With slots "1", "2", empty, empty it returns 2.
        /// </summary>
        private int FirstEmptyIndex
        {
            get
            {
                try
                {
                    for (int i = 0; i < Limit; i++)
                    {
                        if (string.IsNullOrWhiteSpace(Points[i].Symbol))
                            return i;
                    }
                    return Limit;
                }
                catch
                {
                    return Limit;
                }
            }
        }

        ObservableCollection<NumericKeyboardCharViewModel> points;

        private void AddLetter(string charValue)
        {
            try
            {
                var firstEmptyIndex = FirstEmptyIndex;

                // When all Limit slots are filled the index equals Limit and the digit is dropped.
                if (firstEmptyIndex < Limit)
                    Points[firstEmptyIndex].Symbol = charValue;
            }
            finally
            {
                // Runs in finally so Text is rebuilt from the non-blank slots even if the slot
                // write throws. On a full code this reassigns the same text, which runs
                // OnTextChanged but not OnEndInput.
                Text = string.Join("", Points.Select(p => p.Symbol).Where(s => !string.IsNullOrWhiteSpace(s)));
            }
        }

        private void DeleteLastLetter()
        {
            try
            {
                // Clears the last filled slot: with "123", FirstEmptyIndex is 3 and slot 2 is
                // cleared; with no digits the index is -1 and nothing changes.
                int lastFilledIndex = FirstEmptyIndex - 1;

                if (lastFilledIndex >= 0)
                    Points[lastFilledIndex].Symbol = null;
            }
            finally
            {
                // Same rebuild as in AddLetter, which pushes the shorter text back through the
                // Text setter and its notifications.
                Text = string.Join("", Points.Select(p => p.Symbol).Where(s => !string.IsNullOrWhiteSpace(s)));
            }
        }

        bool showFingerprintButton = true;
        bool canUseFingerprint;

        public ObservableCollection<NumericKeyboardCharViewModel> Points
        {
            get { return points; }
            set
            {
                points = value;
                OnPropertyChanged("Points");
            }
        }

        public bool ShowFingerprintButton
        {
            get => showFingerprintButton;
            // Raises CanUseFingerprint as well, because that value depends on this flag.
            set {
                showFingerprintButton = value;
                OnPropertyChanged("ShowFingerprintButton");
                OnPropertyChanged("CanUseFingerprint");
            }
        }

        public bool CanUseFingerprint
        {
            // True only when the button is shown and the stored device support flag is set.
            get => ShowFingerprintButton && canUseFingerprint;
            set
            {
                canUseFingerprint = value;
                OnPropertyChanged("CanUseFingerprint");
            }
        }

        NatinveFunctions natinveFunctions;
        UserSettings userSettings;
        public NumericKeyboard()
        {
            InitializeComponent();

            // Both services are resolved from the running application; the fingerprint support
            // flag is read once, here.
            natinveFunctions = Application.Current.GetService<NatinveFunctions>();
            userSettings = Application.Current.GetService<UserSettings>();

            CanUseFingerprint = natinveFunctions.FingerprintService.CanUseFingerprint;

            Points = new ObservableCollection<NumericKeyboardCharViewModel>();

            for (int i = 0; i < Limit; i++)
            {
                var point = new NumericKeyboardCharViewModel();
                Points.Add(point);
                point.Symbol = null;
            }
        }


        private void AddLetterCommand(object sender, EventArgs e)
        {
            // Digit buttons pass their digit as CommandParameter; the handler expects the sender
            // to be a Button with a non-null parameter.
            var btn = sender as Button;
            AddLetter(btn.CommandParameter.ToString());

        }

        System.Windows.Input.ICommand deleteLastLetterCommand;
        /// <summary>
        /// Created on first access and cached, so later reads return the same command instance.
        /// </summary>
        public System.Windows.Input.ICommand DeleteLastLetterCommand => deleteLastLetterCommand ?? (deleteLastLetterCommand = new Command(() =>
        {

            DeleteLastLetter();
        }));

        private void TryReadFingerprint(FingerprintManagerCallbacks callbacks)
        {
            natinveFunctions.FingerprintService.OpenFingerprintValidateView(callbacks);
        }

        System.Windows.Input.ICommand fingerprintOpen;
        System.Threading.CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Lets bindings start the fingerprint flow, which needs no sender or event arguments.
        /// </summary>
        public System.Windows.Input.ICommand FingerprintOpen => fingerprintOpen ?? (fingerprintOpen = new Command(() =>
        {
            FingerprintCommand(null, null);
        }));

        /// <summary>
        /// Shows a modal prompt with a Cancel button, then starts fingerprint reading. The success,
        /// failure and Cancel paths share isClosed, so the prompt is popped at most once whichever
        /// of them runs first.
        /// </summary>
        private async void FingerprintCommand(object sender, EventArgs e)
        {
            cancellationTokenSource = new System.Threading.CancellationTokenSource();
            var callbacks = new FingerprintManagerCallbacks();
            // isCanceled lets the failure callback skip its error message once the user has
            // pressed Cancel.
            Boolean isCanceled = false;
            Boolean isClosed = false;
            callbacks.OnAuthenticationSucceeded = async () =>
            {
                callbacks.OnDispose();

                if (!isClosed)
                {
                    isClosed = true;
                    await Navigator.PopModalAsync(true);
                }

                // Filled is read before the assignment so the check below can tell whether the
                // setter already fired. With Text "12" and a stored "1234", the setter fires
                // OnEndInput and the check is false. With Text already "1234", the setter does not
                // fire and the check runs it here.
                var wasFilled = Filled;
                Text = await userSettings.PinCode.Get();
                // The setter has run OnEndInput when the PIN filled a code that was not full;
                // otherwise it runs here, with a null command parameter.
                if (wasFilled || !Filled)
                    OnEndInput?.Execute(null);
            };
            callbacks.OnAuthenticationFailed = async () =>
            {
                callbacks.OnDispose();
                if (!isClosed)
                {
                    isClosed = true;
                    // порядок важен! Иначе пусто может еще отображаться
                    await Navigator.PopModalAsync(true);
                }

                // No error is shown after Cancel, so a failure that arrives once the user has
                // cancelled stays silent.
                if (!isCanceled)
                    await Navigator.ErrorMessage("Не удалось распознать отпечаток пальца. Пожалуйста попытайтесь снова.");
            };

            var cont = new ScrollView()
            {
                Content = new StackLayout()
                {
                    Padding = 20,
                    Spacing = 30,
                    HorizontalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Image()
                        {
                            Source = "fingerprint.png"
                        },
                        new Label()
                        {
                            Text = "Нажмите на датчик отпечатков пальцев"
                        }
                    }
                }
            };

            // The prompt is opened first, and fingerprint reading starts only after this call
            // returns.
            await Navigator.MessagePage("Подтверждение", cont, new[] { new MessagePageButton("Отмена", new Command(async () =>
                  {
                      isCanceled = true;
                      // Cancel stops reading, releases the callbacks and closes the prompt unless
                      // a callback has already closed it.
                      callbacks.OnCancel();
                      callbacks.OnDispose();
                      if (!isClosed)
                      {
                          isClosed = true;
                          await Navigator.PopModalAsync(true);
                      }
                  })) }, null);


            TryReadFingerprint(callbacks);
        }
    }
}
