// Stand-in for Topics.Radical's design-time data host: DesignTimeHost<T> shows T's properties to the designer, with the static values given through Expose(...).WithStaticValue(...).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Topics.Radical.Linq;

namespace Topics.Radical.Design
{
    public class ExposedProperty<T, TValue>
    {
        private readonly Dictionary<string, object> values;
        private readonly string name;

        internal ExposedProperty(Dictionary<string, object> values, string name)
        {
            this.values = values;
            this.name = name;
        }

        public void WithStaticValue(TValue value)
        {
            this.values[this.name] = value;
        }

        /// <summary>The value is computed for the designer's culture each time it is read.</summary>
        public void WithDynamicValue(Func<System.Globalization.CultureInfo, TValue> valueFactory)
        {
            this.values[this.name] = new Func<object>(() => valueFactory(System.Globalization.CultureInfo.CurrentUICulture));
        }
    }

    /// <summary>A data context for the designer: each property of T reads the value exposed for it, or its default.</summary>
    public abstract class DesignTimeHost<T> : CustomTypeDescriptor
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        protected ExposedProperty<T, TValue> Expose<TValue>(Expression<Func<T, TValue>> property)
        {
            var name = property.GetMemberName();
            this.values[name] = default(TValue);
            return new ExposedProperty<T, TValue>(this.values, name);
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return this.GetProperties(null);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var properties = TypeDescriptor.GetProperties(typeof(T))
                .Cast<PropertyDescriptor>()
                .Select(p => (PropertyDescriptor)new HostedProperty(p, this.values))
                .ToArray();
            return new PropertyDescriptorCollection(properties);
        }

        private sealed class HostedProperty : PropertyDescriptor
        {
            private readonly PropertyDescriptor inner;
            private readonly Dictionary<string, object> values;

            public HostedProperty(PropertyDescriptor inner, Dictionary<string, object> values)
                : base(inner)
            {
                this.inner = inner;
                this.values = values;
            }

            public override Type ComponentType { get { return typeof(DesignTimeHost<T>); } }
            public override bool IsReadOnly { get { return true; } }
            public override Type PropertyType { get { return this.inner.PropertyType; } }
            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { throw new NotSupportedException(); }
            public override bool ShouldSerializeValue(object component) { return false; }

            public override object GetValue(object component)
            {
                object value;
                if (this.values.TryGetValue(this.Name, out value))
                {
                    var dynamicValue = value as Func<object>;
                    return dynamicValue != null ? dynamicValue() : value;
                }

                return this.inner.PropertyType.IsValueType ? Activator.CreateInstance(this.inner.PropertyType) : null;
            }
        }
    }
}
