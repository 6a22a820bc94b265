/*
 * Holds the email text and an invalid-email flag for login forms. Each raises PropertyChanged
 * under its own name only when its value actually changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MainNS.ViewModels.Forms
{
    [Preserve(AllMembers = true)]
    public class LoginViewModel : BaseViewModel
    {
        private string email;
        public string Email
        {
            get { return email; }
            set
            {
                // An identical string returns before notifying, so bindings are not refreshed when
                // nothing changed.
                if (email == value)
                    return;
                email = value;
                this.NotifyPropertyChanged("Email");
            }
        }

        private bool isInvalidEmail;
        public bool IsInvalidEmail
        {
            get { return isInvalidEmail; }
            set
            {
                if (isInvalidEmail == value)
                    return;
                isInvalidEmail = value;
                this.NotifyPropertyChanged("IsInvalidEmail");
            }
        }
    }
}
