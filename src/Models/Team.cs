/*
 * Holds a team's id, name and selection flag and raises PropertyChanged when any of them changes,
 * so bound controls stay current.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TournamentMaker.Models
{
    //------------------------------------------------------------------
    public class Team : INotifyPropertyChanged
    {
        #region Private members

        private int _id;
        private string _name;
        private bool _isSelected;
        #endregion

        #region Public properties
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Selection raises change events like the other properties, so a bound control and
                // code reading this flag stay in step.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int Id
        {
            get { return _id; }
            set
            {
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
                // Strings compare by value and case-sensitively, so a name differing only in case
                // counts as a change and raises the event.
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
            // No subscribers means a null event, and nothing is raised; CallerMemberName supplies
            // the property name when none is passed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
