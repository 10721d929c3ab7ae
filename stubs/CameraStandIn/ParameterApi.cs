// Camera stand-in: the key=value parameter view ("root.<group>.<key>=<value>" lines) that the LegacyV1 and Axis CGI APIs read and update.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CameraStandIn
{
    internal class ParameterSet
    {
        private readonly List<KeyValuePair<string, Func<string>>> getters = new List<KeyValuePair<string, Func<string>>>();
        private readonly Dictionary<string, Action<string>> setters = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase);

        public ParameterSet Add(string key, Func<string> get, Action<string> set = null)
        {
            getters.Add(new KeyValuePair<string, Func<string>>(key, get));
            if (set != null) setters[key] = set;
            return this;
        }

        /// <summary>The lines of every parameter in the group (all of them without a group).</summary>
        public string List(string group)
        {
            string prefix = string.IsNullOrEmpty(group) ? "root" : (group.StartsWith("root", StringComparison.OrdinalIgnoreCase) ? group : "root." + group);
            var text = new StringBuilder();
            foreach (var p in getters.Where(g => g.Key.Equals(prefix, StringComparison.OrdinalIgnoreCase) || g.Key.StartsWith(prefix + ".", StringComparison.OrdinalIgnoreCase)))
            {
                text.AppendFormat("{0}={1}\r\n", p.Key, p.Value());
            }
            return text.ToString();
        }

        /// <summary>Sets one parameter (with or without its "root." prefix); false when the camera has no such writable parameter.</summary>
        public bool Update(string key, string value)
        {
            Action<string> set;
            if (!setters.TryGetValue(key.StartsWith("root.", StringComparison.OrdinalIgnoreCase) ? key : "root." + key, out set)) return false;
            set(value);
            return true;
        }
    }
}
