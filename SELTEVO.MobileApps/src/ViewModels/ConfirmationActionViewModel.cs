/*
 * Guards an action behind the stored pin code. When input ends, OnEndInput checks Text against
 * PinCodeStorage. On a match it sets the navigator's NeedLockScreeen flag and runs onSuccess;
 * otherwise it shows an error page. Cancel sets the same flag and closes the modal page.
 */
using SELTEVO.MobileApps.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.ViewModels
{
    public class ConfirmationActionViewModel : BaseViewModel
    {
        private readonly Func<Task> onSuccess;

        private string text;
        private ICommand onEndInput;
        private ICommand cancel;

        public ConfirmationActionViewModel(Func<Task> onSuccess, PinCodeStorage pinCodeStorage)
        {
            this.onSuccess = onSuccess;
            onEndInput = new Command(async () =>
              {
                  if (await pinCodeStorage.CheckPinCode(Text))
                  {
                      // The flag is set before the callback runs, so it is already true while
                      // onSuccess executes.
                      Navigator.NeedLockScreeen = true;
                      await onSuccess.Invoke();
                  }
                  else
                  {
                      await Navigator.MessagePage("Ошибка", "Введен не верный пин код.");
                  }
              });
            cancel = new Command(async () =>
            {
                Navigator.NeedLockScreeen = true;
                await Navigator.PopModalAsync();
            });
        }

        public string Text { get => text; set => SetProperty(ref text, value); }
        public ICommand OnEndInput => onEndInput;
        public ICommand Cancel => cancel;
    }
}
