/*
 * Abstract resource that adds an Id and a Description to Resource, both read and written as string
 * elements, with copy support for initializing from another IInput.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using Spark.Client.Sdk;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;

namespace Spark.Client.Sdk.Export
{
    internal abstract class Input : Resource, IInput
    {
        #region Public Constructors

        protected Input(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region Entity copy and initialization methods

        /// <summary>
        /// The type check comes before the base copy, so a non-IInput argument, including null,
        /// throws before this method changes anything.
        /// </summary>
        internal override void CopyPropertiesFrom(IEntity originalEntity)
        {
            var originalInput = originalEntity as IInput;
            if (originalInput == null)
            {
                throw new ArgumentException("Cannot initialize input from entity if the entity is not an IInput.");
            }

            base.CopyPropertiesFrom(originalEntity);

            Id = originalInput.Id;
            Description = originalInput.Description;
        }

        #endregion

        #region IInput Members

        [ElementName("id")]
        public string Id
        {
            get { return GetElementValue(() => Id, string.Empty); }
            // Id can be set only inside the assembly, while Description is publicly writable.
            internal set { SetElementValue(() => Id, value); }
        }

        [ElementName("description")]
        public string Description
        {
            get { return GetElementValue(() => Description, string.Empty); }
            set { SetElementValue(() => Description, value); }
        }

        #endregion
    }
}
