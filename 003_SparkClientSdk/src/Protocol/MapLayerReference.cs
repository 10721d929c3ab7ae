using System;
using System.Diagnostics.CodeAnalysis;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
  /// <summary>
  /// Map layer's reference.
  /// </summary>
  [ResourceType("maplayerreference")]
  internal class MapLayerReference : Resource, IMapLayerReference
  {
    // Flag indicating whether map layer (reference) is in alarm state or not
    private bool isAlarmed;

    /// <summary>
    /// Initializes a new instance of the <see cref="MapLayerReference"/> class.
    /// </summary>
    /// <param name="resourcesFactory">
    /// The factory to use for the creation of this instance.
    /// </param> 
    public MapLayerReference(ResourcesFactory resourcesFactory) : base(resourcesFactory)
    {
    }


    /// <summary>
    /// Gets or sets whether map layer (reference) is in alarm state or not.
    /// </summary>
    public bool IsAlarmed
    {
      get
      {
        return isAlarmed;
      }

      set
      {
        if (isAlarmed != value)
        {
          isAlarmed = value;
          FireOnSetAlarmStatus(new ResourceAlarmEventArgs(this, value));
        }
      }
    }

    /// <summary>
    /// Gets or sets a map layer (reference) identifier.
    /// </summary>
    [ElementName("maplayerrefid")]
    public Guid MapLayerRefID
    {
      get
      {
        return GetElementValue(() => MapLayerRefID).ToSdkGuid();
      }

      set
      {
        SetElementValue(() => MapLayerRefID, value.ToSdkString());
      }
    }

    /// <summary>
    /// Gets or sets a grip size for this map layer. Size is a pixel dimension.
    /// </summary>
    [ElementName("gripsize")]
    public UInt16 GripSize
    {
      get
      {
        return GetElementValue(() => GripSize, "0").ToSdkUInt16();
      }

      set
      {
        SetElementValue(() => GripSize, value.ToSdkString());
      }
    }

    /// <summary>
    /// Gets map label.
    /// </summary>
    [ElementName("label")]
    public MapLabel Label
    {
      get
      {
        return GetComplexElement(() => Label);
      }
    }

    /// <summary>
    /// Gets map shape.
    /// </summary>
    [ElementName("shape")]
    public MapShape Shape
    {
      get
      {
        return GetComplexElement(() => Shape);
      }
    }

    /// <summary>
    /// Gets map label.
    /// </summary>
    IMapLabel IMapLayerReference.Label
    {
      get
      {
        return Label;
      }
    }

    /// <summary>
    /// Gets map shape.
    /// </summary>
    IMapShape IMapLayerReference.Shape
    {
      get
      {
        return Shape;
      }
    }

    /// <summary>
    /// Event that occurs when <see cref="IsAlarmed"/> property changes.
    /// </summary>
    public event ResourceAlarmEventHandler OnSetAlarmStatus;

    /// <summary>
    /// Fires the OnSetAlarmStatus event.
    /// </summary>
    /// <param name="e">The ResourceAlarmEventArgs instance containing the event data.</param>
    internal virtual void FireOnSetAlarmStatus(ResourceAlarmEventArgs e)
    {
      if (OnSetAlarmStatus != null)
      {
        OnSetAlarmStatus(this, e);
      }
    }

    /// <summary>
    /// Gets indication if is acquired privilege to access MapLayer including Tours content (call list privilege).
    /// </summary>
    [ElementName("access")]
    public bool IsAccessPrivilegeAcquired
    {
      get
      {
        return IsPrivilegeAcquired(() => IsAccessPrivilegeAcquired);
      }
    }

    #region Access privilege changed event

    /// <summary>
    /// IsAccessPrivilegeAcquired changed event.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1040")]
    public event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;

    /// <summary>
    /// Fire IsAccessPrivilegeAcquired changed event.
    /// </summary>
    /// <param name="e">The event data.</param>
    internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
    {
      if (e.Privilege.IsNamed(() => IsAccessPrivilegeAcquired))
      {
        if (OnAccessPrivilegeChanged != null)
        {
          OnAccessPrivilegeChanged(this, e);
        }
      }

      base.FireOnPrivilegeChanged(e);
    }

    #endregion
  }
}
