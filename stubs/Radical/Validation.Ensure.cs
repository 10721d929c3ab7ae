// Stand-in for Topics.Radical's argument guard: Ensure.That(x).Named(n).IsNotNull() / IsNotNullNorEmpty().
using System;

namespace Topics.Radical.Validation
{
    public static class Ensure
    {
        public static Ensure<T> That<T>(T value)
        {
            return new Ensure<T>(value);
        }
    }

    public class Ensure<T>
    {
        public Ensure(T value)
        {
            this.Value = value;
            this.Name = "value";
        }

        public T Value { get; private set; }

        public string Name { get; private set; }

        public Ensure<T> Named(string name)
        {
            this.Name = name;
            return this;
        }

        public Ensure<T> IsNotNull()
        {
            if (this.Value == null)
            {
                throw new ArgumentNullException(this.Name);
            }

            return this;
        }
    }

    public static class EnsureStringExtensions
    {
        public static Ensure<string> IsNotNullNorEmpty(this Ensure<string> validator)
        {
            validator.IsNotNull();
            if (validator.Value.Length == 0)
            {
                throw new ArgumentOutOfRangeException(validator.Name, "The string must not be empty.");
            }

            return validator;
        }
    }
}
