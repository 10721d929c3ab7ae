/*
 * Turns an HTTP response body of key=value lines into a ParametersResponse whose code is always
 * 200000.
 */
using System.Net;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections.Generic;

namespace Spark.Sdk.Cameras.Generic {
	internal class ParametersResponse : BaseResponse {
		public ParametersResponse() : base() {
			Parameters = new Parameters();
		}

		public Parameters Parameters { get; set; }
	}

	internal static class KeyValueResponseUtility {
		/// <summary>
		/// The key is greedy up to the last '=' on a line, so "a=b=c" gives key "a=b" and value
		/// "c". The value stops at the first double quote or at the newline.
		/// </summary>
		private const string KEY_VALUE_REGEX_PATTERN = @"(?:(?<key>.*)=[^\S\r\n]*(?<value>[^""\n]*))";

		public static ParametersResponse ParseParameters(HttpWebResponse httpWebResponse) {
			using(var sr = new StreamReader(httpWebResponse.GetResponseStream())) {
				return new ParametersResponse() {
					Code = 200000,
					Parameters = new Parameters() {
						Dictionary = ParseKeyValue(sr.ReadToEnd())
					}
				};
			}
		}

		public static Dictionary<string, string> ParseKeyValue(string s) {
			var regexKeyValue = new Regex(KEY_VALUE_REGEX_PATTERN, RegexOptions.IgnorePatternWhitespace);
			var keyValue = regexKeyValue.Matches(s);
			var dictionary = new Dictionary<string, string>();
			foreach(Match m in keyValue) {
				var key = m.Groups["key"].Value.Trim();
				// When a key repeats, the first occurrence wins. Trimming also strips a trailing
				// carriage return.
				if(!dictionary.ContainsKey(key)) {
					dictionary.Add(key, m.Groups["value"].Value.Trim());
				}
			}
			return dictionary;
		}
	}
}
