using TournamentMaker.Models;

namespace TournamentMaker.ViewModels
{
    /// <summary>
    /// Contains logic behing Home.xaml view
    /// </summary>
    public class HomeVM : ViewModelBase
    {
        private int _savedTournament;
        private TournamentsDAL BDAL;

        /// <summary>
        /// Contains infos about numberOfTournamets save and presented to the user.
        /// </summary>
        public int SavedTournament
        {
            get { return _savedTournament; }
            set
            {
                if (_savedTournament != value)
                {
                    _savedTournament = value;
                    RaisePropertyChanged("SavedTournament");
                }
            }
        }

        public HomeVM()
        {
            BDAL = new TournamentsDAL();
        }

        /// <summary>
        /// Returns the stored count only. SavedTournament is not updated here.
        /// </summary>
        internal int GetSavedTournaments()
        {
            return BDAL.GetSavedTournamentsCount();
        }

        internal void InitializeDataSet()
        {
            BDAL.InitializeDataSet();
        }
    }
}
