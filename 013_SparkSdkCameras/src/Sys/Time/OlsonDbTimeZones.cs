using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Spark.Sdk.Cameras.Sys.Time
 
{
    /// <summary>
    /// This class provide mapping between Olson DB timezones names (i.e. "Europe/Rome") to
    /// .Net timezone infos (i.e. "W. Europe Standard Time"). This data provided in
    /// OlsonDbTimeZonesMappings.xml is build upon Unicode CLDR project: this is a complete
    /// dump of "windowsZones.xml" data. 
    /// The mapping tables are loaded from the embedded resource the first time the
    /// TimeZoneInfoMappings or OlsonDbMappings properties are used.
    ///
    /// Given the currently defined customers it is unlikely that will support platforms
    /// other than Windows thus simplifying this implementation. However, if platforms
    /// other then Windows are to be used Mono supports a 100% complete set of the actual
    /// Olson DB Timezone data and this class will need to be revisited.
    /// </summary>
    public static class OlsonDbTimeZones
    {
        // XML (embed) resource name of Olson to TimeZoneInfo mapping table
        private static readonly string OLSON_TO_TIMEZONEINFO_XML = "OlsonDbTimeZonesMappings.xml";
        private static bool IsOlsonDbToTimeZoneInfoMappingsTableLoaded { get; set; }
        private static Dictionary<string, string> olsonDbToTimeZoneInfoMappingsTable = new Dictionary<string, string>();
        // Reverse lookup table
        private static Dictionary<string, string> timeZoneInfoOlsonDbToMappingsTable = new Dictionary<string, string>();
        private static readonly object loadLock = new object();

        /// <summary>
        /// Gets the time zone infos mappings.
        /// </summary>
        /// <value>
        /// The time zone info mappings.
        /// </value>
        public static Dictionary<string, string> TimeZoneInfoMappings
        {
            get
            {
                try
                {
                    lock (loadLock)
                    {
                        if (!IsOlsonDbToTimeZoneInfoMappingsTableLoaded)
                            LoadOlsonToTimeZoneInfoTable();
                    }
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Unable to load the Olson DB to TimeZoneInfo mapping table.", ex);
                }
                return olsonDbToTimeZoneInfoMappingsTable;
            }
        }

        /// <summary>
        /// Gets the olson db mappings.
        /// </summary>
        /// <value>
        /// The olson db mappings.
        /// </value>
        public static Dictionary<string, string> OlsonDbMappings
        {
            get
            {
                try
                {
                    lock (loadLock)
                    {
                        if (!IsOlsonDbToTimeZoneInfoMappingsTableLoaded)
                            LoadOlsonToTimeZoneInfoTable();
                    }
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Unable to load the Olson DB to TimeZoneInfo mapping table.", ex);
                }
                return timeZoneInfoOlsonDbToMappingsTable;
            }
        }

        /// <summary>
        /// Gets the list of supported Olson DB time zone names (i.e. "Europe/Rome").
        /// </summary>
        /// <value>
        /// The olson db time zone names.
        /// </value>
        public static List<string> OlsonDbTimeZoneNames
        {
            get
            {
                return TimeZoneInfoMappings.Keys.ToList();
            }
        }

        /// <summary>
        /// Gets the list of supported .Net TimeZoneInfo Ids (i.e. "Central Europe Standard Time").
        /// </summary>
        /// <value>
        /// The time zone infos ids.
        /// </value>
        public static List<string> TimeZoneInfosIds
        {
            get
            {
                return OlsonDbMappings.Keys.ToList();
            }
        }

        /// <summary>
        /// Gets the TimeZoneInfo associated to the specified Olson DB time zone name.
        /// For example the Olson DB timezone name "Europe/Rome" will produce a 
        /// TimeZoneInfo with Id "W. Europe Standard Time".
        /// </summary>
        /// <param name="olsonDbTimeZone">The olson db time zone.</param>
        /// <returns>A .Net <code>TimeZoneInfo</code></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public static TimeZoneInfo GetTimeZoneFromOlsonDbTimeZone(string olsonDbTimeZone)
        {
            var timeZoneInfoId = string.Empty;
            if (!TimeZoneInfoMappings.TryGetValue(olsonDbTimeZone, out timeZoneInfoId))
                throw new InvalidOperationException(string.Format("There is no match between Olson DB timezone {0} and TimeZoneInfo.", olsonDbTimeZone));
            return TimeZoneInfo.FindSystemTimeZoneById(timeZoneInfoId);
        }

        /// <summary>
        /// Gets the Olson DB time zone name associated to the specified TimeZoneInfo id.
        /// For example the .Net TimeZoneInfoId "W. Europe Standard Time" will produce as output
        /// the first Olson DB timezone name mapped to it.
        /// </summary>
        /// <param name="timeZoneId">The time zone id.</param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public static string GetOlsonDbTimeZoneFromTimeZoneId(string timeZoneId)
        {
            var olsonDbTimeZoneName = string.Empty;
            if (!OlsonDbMappings.TryGetValue(timeZoneId, out olsonDbTimeZoneName))
                throw new InvalidOperationException(string.Format("There is no match between TimeZoneInfo {0} and Olson Db names.", timeZoneId));
            return olsonDbTimeZoneName;
        }

        /// <summary>
        /// Loads the Olson to time zone table from the assembly embedded resource.
        /// </summary>
        private static void LoadOlsonToTimeZoneInfoTable()
        {
            // load assembly embedded mapping information and add it to the hashtable
            var declaringType = typeof(OlsonDbTimeZones);
            var resource = string.Format("{0}.{1}", declaringType.Namespace, OLSON_TO_TIMEZONEINFO_XML);
            using (var stream = declaringType.Assembly.GetManifestResourceStream(resource))
            {
                var xDoc = new XmlDocument() { XmlResolver = null };
                xDoc.Load(stream);
                foreach (XmlNode node in xDoc.DocumentElement.SelectNodes("/supplementalData/windowsZones/mapTimezones/mapZone"))
                {
                    try
                    {
                        var tzInfo = TimeZoneInfo.FindSystemTimeZoneById(node.Attributes["other"].InnerText);
                        var ids = node.Attributes["type"].InnerText.Split(' ');
                        foreach (var id in ids)
                        {
                            if (!olsonDbToTimeZoneInfoMappingsTable.ContainsKey(id))
                                olsonDbToTimeZoneInfoMappingsTable.Add(id, tzInfo.Id);
                            if (!timeZoneInfoOlsonDbToMappingsTable.ContainsKey(tzInfo.Id))
                                timeZoneInfoOlsonDbToMappingsTable.Add(tzInfo.Id, id);
                        }
                    }
                    catch (Exception)
                    {
                        // skip errors
                    }
                }
            }
            // manually add the UTC mapping at least basic linux cameras need it
            if (!olsonDbToTimeZoneInfoMappingsTable.ContainsKey("UTC"))
                olsonDbToTimeZoneInfoMappingsTable.Add("UTC", TimeZoneInfo.Utc.Id);
            if (!timeZoneInfoOlsonDbToMappingsTable.ContainsKey(TimeZoneInfo.Utc.Id))
                timeZoneInfoOlsonDbToMappingsTable.Add(TimeZoneInfo.Utc.Id, "UTC");

            // Mark the tables as loaded
            IsOlsonDbToTimeZoneInfoMappingsTableLoaded = true;
        }
    }
}
