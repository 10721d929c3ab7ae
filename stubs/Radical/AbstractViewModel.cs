// Stand-in for Topics.Radical's view-model base: property store with change metadata, INotifyPropertyChanged, validation through IValidationService and IDataErrorInfo.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Topics.Radical.Linq;
using Topics.Radical.Model;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Services.Validation;

namespace Topics.Radical.Model
{
    /// <summary>What happens when one property of a view model changes: callbacks and cascade notifications.</summary>
    public class PropertyMetadata<T>
    {
        private readonly List<Action<PropertyValueChangedArgs<T>>> callbacks = new List<Action<PropertyValueChangedArgs<T>>>();
        private readonly List<string> cascades = new List<string>();

        public PropertyMetadata<T> OnChanged(Action<PropertyValueChangedArgs<T>> callback)
        {
            this.callbacks.Add(callback);
            return this;
        }

        public PropertyMetadata<T> AddCascadeChangeNotifications<TProperty>(Expression<Func<TProperty>> property)
        {
            this.cascades.Add(property.GetMemberName());
            return this;
        }

        internal IEnumerable<string> Cascades
        {
            get { return this.cascades; }
        }

        internal void NotifyChanged(T oldValue, T newValue)
        {
            var args = new PropertyValueChangedArgs<T>(oldValue, newValue);
            foreach (var callback in this.callbacks.ToArray())
            {
                callback(args);
            }
        }
    }
}

namespace Topics.Radical.Windows.Presentation
{
    public abstract class AbstractViewModel : INotifyPropertyChanged, IDataErrorInfo, IDisposable
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly Dictionary<string, Func<object>> lazyValues = new Dictionary<string, Func<object>>();
        private readonly Dictionary<string, object> metadata = new Dictionary<string, object>();
        private readonly object sync = new object();
        private IValidationService validationService;
        private bool showValidationErrors;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The view the view resolver built for this view model.</summary>
        public System.Windows.DependencyObject View { get; internal set; }

        /// <summary>Raised after each Validate.</summary>
        public event EventHandler Validated;

        /// <summary>Raised by MoveFocusTo with the name of the property whose control should get the focus.</summary>
        internal event EventHandler<PropertyChangedEventArgs> FocusRequested;

        protected T GetPropertyValue<T>(Expression<Func<T>> property)
        {
            var name = property.GetMemberName();
            lock (this.sync)
            {
                object value;
                if (this.values.TryGetValue(name, out value))
                {
                    return (T)value;
                }

                Func<object> lazy;
                if (this.lazyValues.TryGetValue(name, out lazy))
                {
                    this.lazyValues.Remove(name);
                    value = lazy();
                    this.values[name] = value;
                    return (T)value;
                }
            }

            return default(T);
        }

        protected void SetPropertyValue<T>(Expression<Func<T>> property, T value)
        {
            this.SetPropertyValue(property, value, null);
        }

        protected void SetPropertyValue<T>(Expression<Func<T>> property, T value, Action<PropertyValueChangedArgs<T>> onChanged)
        {
            var name = property.GetMemberName();
            var oldValue = this.GetPropertyValue(property);
            if (EqualityComparer<T>.Default.Equals(oldValue, value))
            {
                return;
            }

            lock (this.sync)
            {
                this.values[name] = value;
            }

            this.OnPropertyChanged(name);

            var meta = this.FindMetadata<T>(name);
            if (meta != null)
            {
                foreach (var cascade in meta.Cascades)
                {
                    this.OnPropertyChanged(cascade);
                }

                meta.NotifyChanged(oldValue, value);
            }

            onChanged?.Invoke(new PropertyValueChangedArgs<T>(oldValue, value));
        }

        /// <summary>Stores the value without raising PropertyChanged or the change callbacks.</summary>
        protected void SetPropertyValueNotificationSuspended<T>(Expression<Func<T>> property, T value)
        {
            var name = property.GetMemberName();
            lock (this.sync)
            {
                this.lazyValues.Remove(name);
                this.values[name] = value;
            }
        }

        protected void SetInitialPropertyValue<T>(Expression<Func<T>> property, T value)
        {
            this.SetPropertyValueNotificationSuspended(property, value);
        }

        /// <summary>The value is computed on first read.</summary>
        protected void SetInitialPropertyValue<T>(Expression<Func<T>> property, Func<T> lazyValue)
        {
            var name = property.GetMemberName();
            lock (this.sync)
            {
                this.values.Remove(name);
                this.lazyValues[name] = () => lazyValue();
            }
        }

        protected PropertyMetadata<T> GetPropertyMetadata<T>(Expression<Func<T>> property)
        {
            var name = property.GetMemberName();
            lock (this.sync)
            {
                var meta = this.FindMetadata<T>(name);
                if (meta == null)
                {
                    meta = new PropertyMetadata<T>();
                    this.metadata[name] = meta;
                }

                return meta;
            }
        }

        private PropertyMetadata<T> FindMetadata<T>(string name)
        {
            object meta;
            lock (this.sync)
            {
                return this.metadata.TryGetValue(name, out meta) ? meta as PropertyMetadata<T> : null;
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            this.OnPropertyChanged(property.GetMemberName());
        }

        protected void MoveFocusTo<T>(Expression<Func<T>> property)
        {
            this.FocusRequested?.Invoke(this, new PropertyChangedEventArgs(property.GetMemberName()));
        }

        #region Validation

        protected IValidationService ValidationService
        {
            get
            {
                if (this.validationService == null)
                {
                    this.validationService = this.GetValidationService() ?? new NullValidationService();
                }

                return this.validationService;
            }
        }

        protected virtual IValidationService GetValidationService()
        {
            return new NullValidationService();
        }

        public virtual bool Validate()
        {
            return this.Validate(null, ValidationBehavior.Default);
        }

        public virtual bool Validate(ValidationBehavior behavior)
        {
            return this.Validate(null, behavior);
        }

        public virtual bool Validate(string ruleSet, ValidationBehavior behavior)
        {
            var before = this.ValidationService.ValidationErrors.Select(e => e.Key).ToList();
            var isValid = this.ValidationService.Validate(ruleSet);

            if (!isValid && behavior != ValidationBehavior.DoNotTriggerValidationErrorsOnFailure)
            {
                this.showValidationErrors = true;
            }

            if (this.showValidationErrors)
            {
                // Bound controls read IDataErrorInfo again for every property that had or has errors.
                foreach (var key in before.Union(this.ValidationService.ValidationErrors.Select(e => e.Key)).ToList())
                {
                    this.OnPropertyChanged(key);
                }
            }

            this.Validated?.Invoke(this, EventArgs.Empty);
            return isValid;
        }

        public string Error
        {
            get
            {
                if (!this.showValidationErrors)
                {
                    return null;
                }

                var all = this.ValidationService.ValidationErrors.Select(e => e.ToString()).ToList();
                return all.Count == 0 ? null : string.Join(Environment.NewLine, all);
            }
        }

        public string this[string columnName]
        {
            get
            {
                if (!this.showValidationErrors)
                {
                    return null;
                }

                var problems = this.ValidationService.ValidateProperty(columnName).ToList();
                return problems.Count == 0 ? null : string.Join(Environment.NewLine, problems);
            }
        }

        #endregion

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
