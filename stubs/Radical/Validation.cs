// Stand-in for Topics.Radical's validation: rule-based validators, the entity and DataAnnotations validation services, ICanBeValidated and ValidationBehavior.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using Topics.Radical.ComponentModel.Validation;
using Topics.Radical.Linq;
using Topics.Radical.Validation;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Topics.Radical.ComponentModel.Validation
{
    public enum RuleEvaluation
    {
        Valid = 0,
        Invalid = 1,
        Succeeded = Valid,
        Failed = Invalid
    }

    public class ValidationContext<T>
    {
        public ValidationContext(T entity, string ruleSet)
        {
            this.Entity = entity;
            this.RuleSet = ruleSet;
        }

        public T Entity { get; private set; }

        public string RuleSet { get; private set; }
    }

    /// <summary>Rules on the properties of T, each with the message it reports when it fails.</summary>
    public interface IValidator<T>
    {
        IValidator<T> AddRule<TProperty>(Expression<Func<T, TProperty>> property, Func<ValidationContext<T>, RuleEvaluation> rule, string message);
        IValidator<T> AddRule<TProperty>(Expression<Func<T, TProperty>> property, Func<ValidationContext<T>, RuleEvaluation> rule, Func<ValidationContext<T>, string> message);

        /// <summary>Runs the rules (of one property when propertyName is given) and returns the failures.</summary>
        IEnumerable<ValidationError> Validate(T entity, string ruleSet, string propertyName);
    }
}

namespace Topics.Radical.Validation
{
    /// <summary>The messages of the failed rules of one property.</summary>
    public class ValidationError
    {
        public ValidationError(string key, IEnumerable<string> problems)
        {
            this.Key = key;
            this.DetectedProblems = problems.ToList().AsReadOnly();
        }

        public string Key { get; private set; }

        public IEnumerable<string> DetectedProblems { get; private set; }

        public override string ToString()
        {
            return string.Join(Environment.NewLine, this.DetectedProblems);
        }
    }

    public class ValidatorBaseFactory
    {
        public IValidator<T> CreateValidator<T>()
        {
            return new RuleValidator<T>();
        }

        private class RuleValidator<T> : IValidator<T>
        {
            private readonly List<Tuple<string, Func<ValidationContext<T>, RuleEvaluation>, Func<ValidationContext<T>, string>>> rules = new List<Tuple<string, Func<ValidationContext<T>, RuleEvaluation>, Func<ValidationContext<T>, string>>>();

            public IValidator<T> AddRule<TProperty>(Expression<Func<T, TProperty>> property, Func<ValidationContext<T>, RuleEvaluation> rule, string message)
            {
                return this.AddRule(property, rule, ctx => message);
            }

            public IValidator<T> AddRule<TProperty>(Expression<Func<T, TProperty>> property, Func<ValidationContext<T>, RuleEvaluation> rule, Func<ValidationContext<T>, string> message)
            {
                this.rules.Add(Tuple.Create(property.GetMemberName(), rule, message));
                return this;
            }

            public IEnumerable<ValidationError> Validate(T entity, string ruleSet, string propertyName)
            {
                var context = new ValidationContext<T>(entity, ruleSet);
                return this.rules
                    .Where(r => propertyName == null || r.Item1 == propertyName)
                    .Where(r => r.Item2(context) == RuleEvaluation.Invalid)
                    .GroupBy(r => r.Item1)
                    .Select(g => new ValidationError(g.Key, g.Select(r => r.Item3(context)).ToList()))
                    .ToList();
            }
        }
    }
}

namespace Topics.Radical.Windows.Presentation.ComponentModel
{
    /// <summary>How Validate reports failures to the bound view.</summary>
    public enum ValidationBehavior
    {
        /// <summary>Failures are shown on the bound properties.</summary>
        TriggerValidationErrorsOnFailure = 0,
        Default = TriggerValidationErrorsOnFailure,
        AllChecks = TriggerValidationErrorsOnFailure,
        Immediate = TriggerValidationErrorsOnFailure,
        ImmediatelyRaise = TriggerValidationErrorsOnFailure,
        TriggerValidationErrorsOnBindedProperties = TriggerValidationErrorsOnFailure,
        TriggerValidationErrorsChangedEvent = TriggerValidationErrorsOnFailure,
        EnableOnFirstFailureAndUpdateOnEachValidate = TriggerValidationErrorsOnFailure,
        /// <summary>Only the result is returned; nothing is shown.</summary>
        DoNotTriggerValidationErrorsOnFailure = 1
    }

    public interface ICanBeValidated
    {
        bool Validate();
        bool Validate(ValidationBehavior behavior);
        event EventHandler Validated;
    }

    public interface IValidationService
    {
        bool IsValid { get; }
        IEnumerable<ValidationError> ValidationErrors { get; }
        bool IsValidationSuspended { get; }

        /// <summary>Validates every rule of the rule set (null for all) and keeps the failures.</summary>
        bool Validate(string ruleSet);

        /// <summary>Validates the rules of one property and returns its messages.</summary>
        IEnumerable<string> ValidateProperty(string propertyName);

        void Reset();
        void SuspendValidation();
        void ResumeValidation();
        event EventHandler StatusChanged;
    }
}

namespace Topics.Radical.Windows.Presentation.Services.Validation
{
    public abstract class AbstractValidationService : IValidationService
    {
        private List<ValidationError> errors = new List<ValidationError>();
        private int suspended;

        public event EventHandler StatusChanged;

        public bool IsValid
        {
            get { return this.errors.Count == 0; }
        }

        public IEnumerable<ValidationError> ValidationErrors
        {
            get { return this.errors.AsReadOnly(); }
        }

        public bool IsValidationSuspended
        {
            get { return this.suspended > 0; }
        }

        public bool Validate(string ruleSet)
        {
            if (this.IsValidationSuspended)
            {
                return this.IsValid;
            }

            this.errors = this.OnValidate(ruleSet, null).ToList();
            this.StatusChanged?.Invoke(this, EventArgs.Empty);
            return this.IsValid;
        }

        public IEnumerable<string> ValidateProperty(string propertyName)
        {
            if (this.IsValidationSuspended)
            {
                return Enumerable.Empty<string>();
            }

            var found = this.OnValidate(null, propertyName).ToList();
            this.errors.RemoveAll(e => e.Key == propertyName);
            this.errors.AddRange(found);
            return found.SelectMany(e => e.DetectedProblems).ToList();
        }

        public void Reset()
        {
            this.errors.Clear();
            this.StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SuspendValidation()
        {
            this.suspended++;
        }

        public void ResumeValidation()
        {
            if (this.suspended > 0)
            {
                this.suspended--;
            }
        }

        protected abstract IEnumerable<ValidationError> OnValidate(string ruleSet, string propertyName);
    }

    /// <summary>A service with no rules: always valid.</summary>
    public class NullValidationService : AbstractValidationService
    {
        protected override IEnumerable<ValidationError> OnValidate(string ruleSet, string propertyName)
        {
            return Enumerable.Empty<ValidationError>();
        }
    }

    /// <summary>Validates an entity through a rule validator.</summary>
    public class EntityValidationService<T> : AbstractValidationService
    {
        private readonly T entity;
        private readonly IValidator<T>[] validators;

        public EntityValidationService(T entity, params IValidator<T>[] validators)
        {
            this.entity = entity;
            this.validators = validators;
        }

        protected override IEnumerable<ValidationError> OnValidate(string ruleSet, string propertyName)
        {
            return this.validators.SelectMany(v => v.Validate(this.entity, ruleSet, propertyName))
                .GroupBy(e => e.Key)
                .Select(g => new ValidationError(g.Key, g.SelectMany(e => e.DetectedProblems)))
                .ToList();
        }
    }

    /// <summary>Validates the DataAnnotations attributes of the entity's properties, plus the rules added to it.</summary>
    public class DataAnnotationValidationService<T> : AbstractValidationService
    {
        private readonly T entity;
        private readonly List<Tuple<string, Func<ValidationContext<T>, string>, Func<ValidationContext<T>, bool>>> rules = new List<Tuple<string, Func<ValidationContext<T>, string>, Func<ValidationContext<T>, bool>>>();

        public DataAnnotationValidationService(T entity)
        {
            this.entity = entity;
        }

        public DataAnnotationValidationService<T> AddRule<TProperty>(Expression<Func<TProperty>> property, Func<ValidationContext<T>, string> error, Func<ValidationContext<T>, bool> rule)
        {
            this.rules.Add(Tuple.Create(property.GetMemberName(), error, rule));
            return this;
        }

        protected override IEnumerable<ValidationError> OnValidate(string ruleSet, string propertyName)
        {
            var problems = new List<KeyValuePair<string, string>>();

            foreach (var property in TypeDescriptor.GetProperties(this.entity).Cast<PropertyDescriptor>())
            {
                if (propertyName != null && property.Name != propertyName) continue;

                var attributes = property.Attributes.OfType<ValidationAttribute>().ToList();
                if (attributes.Count == 0) continue;

                var value = property.GetValue(this.entity);
                var context = new System.ComponentModel.DataAnnotations.ValidationContext(this.entity, null, null) { MemberName = property.Name };
                foreach (var attribute in attributes)
                {
                    var result = attribute.GetValidationResult(value, context);
                    if (result != System.ComponentModel.DataAnnotations.ValidationResult.Success)
                    {
                        problems.Add(new KeyValuePair<string, string>(property.Name, result.ErrorMessage));
                    }
                }
            }

            var ctx = new ValidationContext<T>(this.entity, ruleSet);
            foreach (var rule in this.rules.Where(r => propertyName == null || r.Item1 == propertyName))
            {
                if (!rule.Item3(ctx))
                {
                    problems.Add(new KeyValuePair<string, string>(rule.Item1, rule.Item2(ctx)));
                }
            }

            return problems.GroupBy(p => p.Key).Select(g => new ValidationError(g.Key, g.Select(p => p.Value))).ToList();
        }
    }
}
