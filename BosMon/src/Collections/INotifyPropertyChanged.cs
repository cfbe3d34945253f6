/*
 * Declares a PropertyChanged event of the System.ComponentModel handler type; this interface is a
 * separate type from the framework's own.
 */
using System.ComponentModel;

namespace BosMon.Collections
{
    public interface INotifyPropertyChanged
    {
        event PropertyChangedEventHandler PropertyChanged;
    }
}
