/*
 * Exposes a server-sent preset as a read-only IPtzPreset. Each getter asks the base ComplexElement
 * for its value by naming the property in a lambda, and an ElementName attribute sits on each
 * property.
 */
using System;
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Common;
using Spark.Utils;

namespace Spark.Client.Sdk.Protocol
{
  internal class PtzPreset : ComplexElement, IPtzPreset
  {
    public PtzPreset ()
    {
    }

    public PtzPreset (Resource resource, Element protocolElement) : base (resource, protocolElement)
    {
    }

    /// <summary>
    /// Identifier and index of the preset. 
    /// </summary>
    [ElementName ("index")]
    public uint Index
    {
      // Passes "0" as the fallback text, then converts the result with ToSdkUInt32.
      get { return GetElementValue (() => Index, "0").ToSdkUInt32 (); }
    }

    /// <summary>
    /// Display name of the preset.
    /// </summary>
    [ElementName ("name")]
    public string Name
    {
      get { return GetElementValue (() => Name, string.Empty); }
    }
  }
}
