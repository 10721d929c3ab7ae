using System;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
  /// <summary>
  /// Represents a normal auxiliary, as opposed to an I/O controller.
  /// </summary>
  internal abstract class Aux: Resource, IAux
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Aux"/> class.
    /// </summary>
    /// <param name="resourcesFactory">The <see cref="Spark.Export.Factories.ResourcesFactory"/> instance used by this resource.</param>
    protected Aux(Spark.Client.Sdk.Export.Factories.ResourcesFactory resourcesFactory)
      : base(resourcesFactory)
    {
    }

    #region Entity overrides

    public override string DisplayName
    {
      get
      {
        if ((ParentDevice != null) && (!Name.StartsWith(string.Format("{0} -", ParentDevice.Name), StringComparison.InvariantCultureIgnoreCase)))
        {
          return string.Format("{0} - {1}", ParentDevice.Name, Name);
        }

        return base.DisplayName;
      }
    }

    #endregion

    #region IAux implementation

    /// <summary>
    /// Gets the ID of the auxiliary. It is specific for the auxiliary and not configurable. This is a read-only property.
    /// </summary>
    [ElementName("id")]
    public string Id
    {
      get { return GetElementValue(() => Id, string.Empty); }
    }

    /// <summary>
    /// Gets/sets the description of the auxiliary.
    /// </summary>
    [ElementName("description")]
    public string Description
    {
      get { return GetElementValue(() => Description, string.Empty); }
      set { SetElementValue(() => Description, value); }
    }

    /// <summary>
    /// Gets the <see cref="IDevice"/> instance for the device on which the auxiliary is placed.
    /// This is a read-only property.
    /// </summary>
    public IDevice ParentDevice
    {
      get { return Parent as Device; }
    }

    ///<summary>
    /// Gets a value indicating whether the auxiliary is turned (i.e. actively outputting or inputting data).
    /// This is a read-only property.
    ///</summary>
    [ElementName("status")]
    public bool IsActive
    {
      get { return GetBooleanStatusValue(() => IsActive, false); }
    }

    /// <summary>
    /// Occurs when the <see cref="IsActive"/> status changes.
    /// </summary>
    public event BooleanStatusEventHandler OnIsActiveStatusChanged;

    #endregion

    #region Overrides

    /// <summary>
    /// A default implementation of public <see cref="Resource.FireOnStatusChanged"/> 
    /// that could be overridden by subclasses to handle known <see cref="IStatus"/> instances.
    /// </summary>
    /// <param name="e"></param>
    internal override void FireOnStatusChanged(StatusEventArgs e)
    {
      if (e.Status.IsNamed(() => IsActive))
      {
        if (OnIsActiveStatusChanged != null)
        {
          OnIsActiveStatusChanged(this, e.ToBooleanStatusEventArgs());
        }
      }

      base.FireOnStatusChanged(e);
    }

    #endregion
  }
}
