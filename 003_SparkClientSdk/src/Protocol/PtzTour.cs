/*
 * Follows the same pattern as the preset wrapper, but for IPtzTour: the getters read the "index"
 * and "name" elements through the base ComplexElement.
 */
using System;
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Common;
using Spark.Utils;

namespace Spark.Client.Sdk.Protocol
{
  internal class PtzTour : ComplexElement, IPtzTour
  {

    public PtzTour ()
    {
    }

    public PtzTour (Resource resource, Element protocolElement) : base (resource, protocolElement)
    {
    }

    /// <summary>
    /// Identifier and index of the tour. 
    /// </summary>
    [ElementName ("index")]
    public uint Index
    {
      get { return GetElementValue (() => Index, "0").ToSdkUInt32 (); }
    }

    /// <summary>
    /// Display name of the tour.
    /// </summary>
    [ElementName ("name")]
    public string Name
    {
      // The raw text is returned unconverted, with an empty string as its fallback.
      get { return GetElementValue (() => Name, string.Empty); }
    }
  }
}
