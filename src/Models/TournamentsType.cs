/*
 * Holds an id and name pair with change notification. Each setter raises PropertyChanged only when
 * the value actually changes, and RaisePropertyChanged gets the property name filled in by the
 * compiler.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TournamentMaker.Models
{
    public class TournamentsType : INotifyPropertyChanged
    {
        int _id;
        string _name;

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

        public string Name
        {
            get { return _name; }
            set
            {
                // Strings compare by value, so assigning equal text raises no event.
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }




    }
}
