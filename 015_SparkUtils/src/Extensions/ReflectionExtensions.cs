/*
 * Reflection helpers: the concrete classes of the loaded assemblies that implement an interface,
 * and the property names a type declares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Spark.Utils.Extensions
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// Non-abstract classes of the assemblies loaded in the current domain that implement T.
        /// Types of an assembly that cannot all be loaded are taken from those that can.
        /// </summary>
        public static IEnumerable<Type> GetConcreteClassesThatImplementInterface<T>()
        {
            var interfaceType = typeof(T);
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(GetLoadableTypes)
                .Where(t => t.IsClass && !t.IsAbstract && interfaceType.IsAssignableFrom(t))
                .ToList();
        }

        /// <summary>
        /// Names of the properties of type matching bindingFlags; inherited false keeps those type declares itself.
        /// </summary>
        public static IEnumerable<string> GetPropertyNamesOf(this Type type, BindingFlags bindingFlags, bool inherited)
        {
            if (type == null) throw new ArgumentNullException("type");
            if (!inherited) bindingFlags |= BindingFlags.DeclaredOnly;
            return type.GetProperties(bindingFlags).Select(p => p.Name).ToList();
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
