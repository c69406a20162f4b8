/*
 * Gives derived types a PropertyChanged event and a RaisePropertyChanged helper that reports the
 * calling member's name automatically.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TournamentMaker.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        } 

    }



}
