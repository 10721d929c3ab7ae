/*
 * An object that reports its busy state through IamBusy and raises property-change notification.
 */
using System.ComponentModel;

namespace Spark.Utils.BusyManagement
{
    public interface ICanBeBusy : INotifyPropertyChanged
    {
        bool IamBusy { get; }
    }
}
