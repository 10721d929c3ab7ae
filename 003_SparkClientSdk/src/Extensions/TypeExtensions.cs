/*
 * Reflection helpers that read SDK attributes off types. GetCustomAttribute yields the first match
 * or null. The type and element-name getters turn that into the attribute's string, or an empty
 * string when the attribute is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Extensions
{
  internal static class TypeExtensions
  {
    /// <summary>
    /// When several matching attributes exist, only the first one reflection returns is used.
    /// </summary>
    public static T GetCustomAttribute<T>(this Type type, bool inherited) 
      where T : Attribute
    {
      var attributes = type.GetCustomAttributes(typeof(T), inherited);

      if (attributes.Any())
      {
        return (T)attributes.First();
      }

      return null;
    }
    
    public static string GetNodeType(this Type type)
    {
      // Passing true lets an attribute declared on a base class count for derived types.
      var nodeTypeAttribute = type.GetCustomAttribute<NodeTypeAttribute>(true);
      if (nodeTypeAttribute != null)
      {
        return nodeTypeAttribute.Type;
      }

      return string.Empty;
    }

    public static string GetModuleType(this Type type)
    {
      var moduleTypeAttribute = type.GetCustomAttribute<ModuleTypeAttribute>(true);
      if (moduleTypeAttribute != null)
      {
        return moduleTypeAttribute.Type;
      }

      return string.Empty;
    }

    /// <summary>
    /// An empty result makes CreateResource&lt;TResource&gt; return null without creating anything.
    /// </summary>
    public static string GetResourceType(this Type type)
    {
      var nodeTypeAttribute = type.GetCustomAttribute<ResourceTypeAttribute>(true);
      if (nodeTypeAttribute != null)
      {
        return nodeTypeAttribute.Type;
      }

      return string.Empty;
    }

    public static string GetElementName(this Type type)
    {
      var elementNameAttribute = type.GetCustomAttribute<ElementNameAttribute>(true);
      if (elementNameAttribute != null)
      {
        return elementNameAttribute.Name;
      }

      return string.Empty;
    }

    /// <summary>
    /// Iterator method: the assembly's types are scanned only when enumerated, and again on each
    /// enumeration.
    /// </summary>
    public static IEnumerable<Type> GetTypesWithCustomAttribute<TAttribute>(this Assembly assembly, bool inherited)
    {
      foreach (var type in assembly.GetTypes())
      {
        if (type.GetCustomAttributes(typeof(TAttribute), inherited).Length > 0)
        {
          yield return type;
        }
      }
    }
  }
}
