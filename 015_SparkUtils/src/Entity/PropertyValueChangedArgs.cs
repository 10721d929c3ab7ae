/*
 * Generic handler type for typed property-change events, such as IBusyManager's SystemBusyChanged
 * and BusyMessageChanged.
 */
namespace Spark.Utils.Entity
{
    public delegate void PropertyValueChanged<T>(PropertyValueChangedArgs<T> e);

    /// <summary>
    /// The value a property had and the value it has now; built as (old, new).
    /// </summary>
    public class PropertyValueChangedArgs<T> : System.EventArgs
    {
        public PropertyValueChangedArgs(T oldValue, T newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public T OldValue { get; private set; }

        public T NewValue { get; private set; }
    }
}
