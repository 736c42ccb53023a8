/*
 * Exposes a CollectionChanged event that uses the System.Collections.Specialized handler type.
 */
using System.Collections.Specialized;

namespace Newtonsoft.Json.ObservableSupport
{
    public interface INotifyCollectionChanged
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
