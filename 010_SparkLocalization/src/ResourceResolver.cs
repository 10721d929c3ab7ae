using System;
using System.Collections.Generic;

namespace Spark.Localization
{
    /// <summary>
    /// Hands out one instance of each resource class (icons, images ...).
    /// </summary>
    public class ResourceResolver
    {
        private static readonly Dictionary<Type, object> resources = new Dictionary<Type, object>();

        public T Resolve<T>() where T : class, new()
        {
            lock (resources)
            {
                object resource;
                if (!resources.TryGetValue(typeof(T), out resource))
                {
                    resource = new T();
                    resources.Add(typeof(T), resource);
                }
                return (T)resource;
            }
        }
    }
}
