using System;
using System.Reflection;
using System.IO;

namespace Spark.Utils {

    public static class ApplicationInfo {

        // [ public ] [ static ] [ properties ]

        public static string ProductName {
            // Reads AssemblyProductAttribute; an entry assembly without that attribute yields an
            // empty string rather than null.
            get { return GetProductName(string.Empty); }
        }

        public static string ProductTitle {
            get { return GetProductTitle(string.Empty); }
        }

        public static string AssemblyName {
            // Despite its name, this returns the full file path from Assembly.Location, for
            // example C:\App\tool.exe; the bare name without folder or extension comes from
            // AssemblyNameWithoutExtension.
            get { return GetAssemblyName(string.Empty); }
        }

        public static string AssemblyNameWithoutExtension {
            get { return GetAssemblyNameWithoutExtension(string.Empty); }
        }

        public static string AssemblyPath {
            // The directory part of that same Location, so for C:\App\tool.exe this yields C:\App.
            get { return GetAssemblyPath(string.Empty); }
        }

        public static Version AssemblyVersion {
            get { return GetAssemblyVersion(new Version(1, 0, 0, 0)); }
        }

        public static string FileVersion {
            get { return GetFileVersion("1.0.0.0"); }
        }

        public static string ProductDescription {
            get { return GetProductDescription(string.Empty); }
        }

        public static string CompanyName {
            get { return GetCompanyName(string.Empty); }
        }

        public static string Copyright {
            get { return GetCopyright(string.Empty); }
        }

        // [ public ] [ static ] [ methods ]

        /// <summary>Returns product name for the currenlty executing code.</summary>
        public static string GetProductName(string defaultValue) {
            // retrieve attributes
            try {
                // inherit is passed as true. Any exception here, including the
                // NullReferenceException when GetEntryAssembly returns null, lands in the empty
                // catch and leads to the fallback.
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), true);
                if (attributes.Length > 0) {
                    // Only the first attribute found is used, and a present attribute is returned
                    // as it is, so an empty Product string comes back instead of defaultValue.
                    AssemblyProductAttribute attribute = attributes[0] as AssemblyProductAttribute;
                    if (attribute != null) return attribute.Product;
                }
            }
            catch { }
            // return default value
            return defaultValue;
        }

        /// <summary>Returns full assembly name, including path, for the currenlty executing code.</summary>
        public static string GetAssemblyName(string defaultValue) {
            // retrieve property value
            try { return Assembly.GetEntryAssembly().Location; } catch { }
            // return default value
            return defaultValue;
        }

        /// <summary>Returns assembly name for the currenlty executing code.</summary>
        public static string GetAssemblyNameWithoutExtension(string defaultValue) {
            // retrieve property value
            try { return Assembly.GetEntryAssembly().GetName().Name; } catch { }
            // return default value
            return defaultValue;
        }

        /// <summary>Returns assembly locataion path for the currenlty executing code.</summary>
        public static string GetAssemblyPath(string defaultValue) {
            // retrieve property value
            try { return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location); } catch { }
            // return default value
            return defaultValue;
        }

        /// <summary>
        /// Takes the version from the assembly identity, which is kept apart from the file and
        /// informational versions read below and can differ from them.
        /// </summary>
        public static Version GetAssemblyVersion(Version defaultValue) {
            // retrieve property value
            try { return Assembly.GetEntryAssembly().GetName().Version; } catch { }
            // return default value
            return defaultValue;
        }

        public static string GetFileVersion(string defaultValue) {
            // retrieve property value
            try {
                // The attribute text is neither parsed nor checked, so a value such as 2.1 is
                // returned as 2.1.
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
                if (attributes.Length > 0) {
                    AssemblyFileVersionAttribute attribute = attributes[0] as AssemblyFileVersionAttribute;
                    if (attribute != null) return attribute.Version;
                }
            }
            catch { }
            // return default value
            return defaultValue;
        }

        /// <summary>
        /// No parameterless property in this class wraps this method, so its callers supply their
        /// own fallback.
        /// </summary>
        public static string GetInformationalVersion(string defaultValue) {
            // retrieve property value
            try {
                // The informational version may be any string and is handed back unchanged, with
                // no version parsing.
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), true);
                if (attributes.Length > 0) {
                    AssemblyInformationalVersionAttribute attribute = attributes[0] as AssemblyInformationalVersionAttribute;
                    if (attribute != null) return attribute.InformationalVersion;
                }
            }
            catch { }
            // return default value
            return defaultValue;
        }

        /// <summary>Returns assembly product description for the currenlty executing code.</summary>
        public static string GetProductDescription(string defaultValue) {
            // retrieve property value
            try {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), true);
                if (attributes.Length > 0) {
                    AssemblyDescriptionAttribute attribute = attributes[0] as AssemblyDescriptionAttribute;
                    if (attribute != null) return attribute.Description;
                }
            }
            catch { }
            // return default value
            return defaultValue;
        }

        /// <summary>Returns product title for the currenlty executing code.</summary>
        public static string GetProductTitle(string defaultValue) {
            // retrieve property value
            try {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), true);
                if (attributes.Length > 0) {
                    AssemblyTitleAttribute attribute = attributes[0] as AssemblyTitleAttribute;
                    if (attribute != null) return attribute.Title;
                }
            }
            catch { }
            // return default value
            return defaultValue;
        }

        /// <summary>Returns company for the currenlty executing code.</summary>
        public static string GetCompanyName(string defaultValue) {
            // retrieve property value
            try {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), true);
                if (attributes.Length > 0) {
                    AssemblyCompanyAttribute attribute = attributes[0] as AssemblyCompanyAttribute;
                    if (attribute != null) return attribute.Company;
                }

            }
            catch { }
            // return default value
            return defaultValue;
        }

        public static string GetCopyright(string defaultValue) {
            // retrieve property value
            try {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);
                if (attributes.Length > 0) {
                    AssemblyCopyrightAttribute attribute = attributes[0] as AssemblyCopyrightAttribute;
                    if (attribute != null) return attribute.Copyright;
                }
            }
            catch { }
            // return default value
            return defaultValue;
        }

    }

}
