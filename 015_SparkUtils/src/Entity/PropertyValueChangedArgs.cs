/*
 * Generic handler type for typed property-change events, such as IBusyManager's SystemBusyChanged
 * and BusyMessageChanged.
 */
namespace Spark.Utils.Entity
{
    public delegate void PropertyValueChanged<T>(PropertyValueChangedArgs<T> e);
}
