/*
 * Holds a league rule's id and name and raises PropertyChanged whenever either value actually
 * changes, so WPF bindings pick up the new value.
 */
namespace TournamentMaker.Models
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    //------------------------------------------------------------------
    public class LeagueRule : INotifyPropertyChanged
    {
        #region Private members
        private int _id;
        private string _name;
        #endregion

        #region Public properties
        public int Id
        {
            get { return _id; }
            set
            {
                // Assigning the value the property already holds raises nothing, which avoids
                // needless refreshes of bound controls.
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged();
                }
            }
        }

        //----------------------------------------------------------
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        //----------------------------------------------------------

        public void RaisePropertyChanged([CallerMemberName]string propertyName = null)
        {
            // With no subscribers the event is null, and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
