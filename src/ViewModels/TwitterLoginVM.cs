/*
 * Holds a message and a verifier string for a login view; neither setter calls
 * RaisePropertyChanged.
 */
using System.Windows.Navigation;

namespace TournamentMaker.ViewModels
{
    public class TwitterLoginVM : ViewModelBase
    {
        private string message;
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
        private string verifier;
        public string Verifier
        {
            get { return verifier; }
            set { verifier = value; }
        }

        public TwitterLoginVM()
        {

        }
        /// <summary>
        /// Only Message is set; Verifier stays null until assigned.
        /// </summary>
        public TwitterLoginVM(string message)
        {
            this.Message = message;
        }
        public void OnNavigatedHandler(NavigationEventArgs e)
        {

        }

    }
}
