// A replacement of the framework that src/ is built on: a list that raises CollectionChanged when it
// changes, handed on to ObservableCollection.
using System.Collections.ObjectModel;

namespace RobsonUtilities
{
    public class ListWithEvents<T> : ObservableCollection<T>
    {
    }
}
