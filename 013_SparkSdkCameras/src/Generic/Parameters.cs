/*
 * Wraps a string-to-string dictionary behind an indexer; reading a missing key throws
 * KeyNotFoundException, and setting a key adds or overwrites it.
 */
using System.Collections.Generic;

namespace Spark.Sdk.Cameras.Generic {
	internal class Parameters {
		public Parameters() : base() {
			Dictionary = new Dictionary<string, string>();
		}

		public Dictionary<string, string> Dictionary { get; set; }

		public string this[string key] {
			get { return Dictionary[key]; }
			set { Dictionary[key] = value; }
		}
	}
}
