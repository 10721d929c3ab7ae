/*
 * Models an auxiliary resource attached to a device. Id, description and active status are read
 * through element accessors keyed by the ElementName attributes, with empty or false defaults.
 * DisplayName adds the parent device's name as a prefix unless the name already has it. Status
 * changes for the active flag raise a typed boolean event before the base status handling runs.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;

    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;
    using Spark.Client.Sdk.Protocol.Factories;

    internal abstract class Aux : Resource, IAux
    {
        protected Aux(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        public override string DisplayName
        {
            get
            {
                // The prefix check ignores case. For example, with parent "Cam1" and name "Relay"
                // the result is "Cam1 - Relay", while the name "cam1 - Relay" falls through to
                // base.DisplayName.
                if (this.ParentDevice != null && !this.Name.StartsWith(
                                                        string.Format(
                                                            "{0} -",
                                                            this.ParentDevice.Name),
                                                        StringComparison.InvariantCultureIgnoreCase))
                {
                    return string.Format(
                        "{0} - {1}",
                        this.ParentDevice.Name,
                        this.Name);
                }

                return base.DisplayName;
            }
        }

        [ElementName("id")]
        public string Id
        {
            get
            {
                // Read-only; yields an empty string when the element has no value.
                return this.GetElementValue(
                    () => this.Id,
                    string.Empty);
            }
        }

        [ElementName("description")]
        public string Description
        {
            get
            {
                return this.GetElementValue(
                    () => this.Description,
                    string.Empty);
            }

            set
            {
                this.SetElementValue(() => this.Description, value);
            }
        }

        public IDevice ParentDevice
        {
            get
            {
                // The cast is to the concrete Device class, so a parent that is not a Device gives
                // null, and DisplayName then adds no prefix.
                return this.Parent as Device;
            }
        }

        [ElementName("status")]
        public bool IsActive
        {
            get
            {
                // Defaults to false when no status value is available.
                return this.GetBooleanStatusValue(() => this.IsActive, false);
            }
        }

        public event BooleanStatusEventHandler OnIsActiveStatusChanged;

        /// <summary>
        /// The IsActive event fires only for a status named after that property. The status is then
        /// always passed on to the base class, so other listeners still receive it.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => this.IsActive))
            {
                var eh = this.OnIsActiveStatusChanged;
                eh?.Invoke(this, e.ToBooleanStatusEventArgs());
            }

            base.FireOnStatusChanged(e);
        }
    }
}
