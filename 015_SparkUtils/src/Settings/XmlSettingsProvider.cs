/*
 * Stores .NET application settings in a standalone XML file laid out like a .config file, with
 * each settings group declared under configSections/sectionGroup and holding its values under
 * userSettings. GetPropertyValues and SetPropertyValues both start with InitializeSettingsFile,
 * which resolves and caches the file path, derives the section name from the SettingsContext,
 * loads the file or builds a skeleton document, and adds the section declaration and element if
 * absent. Reads look each setting up by XPath and fall back to the property's default. Writes
 * update or create setting nodes in the shared xmlDoc and save it to disk.
 */
using log4net;
using Spark.Utils.Extensions;
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;

namespace Spark.Utils.Settings
{

    /// <summary>
    /// How the .config file will be look like:
    /// For each group of Properties (bunch of Strings and class instance Properties) in the Settings.Designer.cs
    /// a new Group/Section is created/used under the 'configuration/configSections/sectionGroup[@name=userSettings].../userSettings/...NEW_SECTION'
    /// The name of the Group/Section is a combination of 'userSettings/[PREFIX][NEW_GROUP]' where [PREFIX] by defaults is 'SPARK' and [NEW_GROUP] is the name of the properties (Processes Monitor, Application Properties etc...) 
    /// For example (simple strings Properties):
    /// <![CDATA[
    ///    AllowMultipleInstances = true
    ///    ProcessPerformanceMonitorEnabled = false
    ///    ProcessPerformanceRefreshDataIntervalInMillisec = 200
    ///    SettingsFilePath =
    ///    StartInFullScreen = false
    ///    UseTouch = true
    ///    ViewManagerEnabled = false
    ///    ViewManagerLayoutCacheMinutes = 15]]> The expected Settings.config file will like this:
    ///  <code>
    ///  <configuration>
    ///      <configSections>
    ///          <sectionGroup name="userSettings" type="System.Configuration.UserSettingsGroup, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089">
    ///              <section name="SPARK.ApplicationProperties" type="System.Configuration.ClientSettingsSection, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" />
    ///          </sectionGroup>
    ///      </configSections>
    ///      <userSettings>
    ///          <SPARK.ApplicationProperties>
    ///              <setting name="AllowMultipleInstances" serializeAs="String">
    ///                  <value>True</value>
    ///              </setting>
    ///              <setting name="ProcessPerformanceMonitorEnabled" serializeAs="String">
    ///                  <value>False</value>
    ///              </setting>
    ///              <setting name="ProcessPerformanceRefreshDataIntervalInMillisec" serializeAs="String">
    ///                  <value>200</value>
    ///              </setting>
    ///              <setting name="SettingsFilePath" serializeAs="String">
    ///                  <value />
    ///              </setting>
    ///              <setting name="StartInFullScreen" serializeAs="String">
    ///                  <value>False</value>
    ///              </setting>
    ///              <setting name="UseTouch" serializeAs="String">
    ///                  <value>True</value>
    ///              </setting>
    ///              <setting name="ViewManagerEnabled" serializeAs="String">
    ///                  <value>False</value>
    ///              </setting>
    ///              <setting name="ViewManagerLayoutCacheMinutes" serializeAs="String">
    ///                  <value>15</value>
    ///              </setting>
    ///          </SPARK.ApplicationProperties>
    ///      </userSettings>
    ///  </configuration>
    ///  </code>
    ///  NOTE: It is extremely important that the name of the Setting object matches the name of the provided File. The same is true for taking a
    ///  user setting instance from the Settings (i.e. Settings.Default.WorkflowTemplateCacheMinutes). The name of setting file will contains group setting name as well as
    ///  the setting property name
    /// </summary>
    public class XmlSettingsProvider : SettingsProvider
    {

        private static readonly ILog log = LogManager.GetLogger(typeof(XmlSettingsProvider));

        /// <summary>
        /// Callers that put a full file path under this key in the SettingsContext bypass the
        /// application-directory lookup in InitializeSettingsFile.
        /// </summary>
        public static readonly string XML_FILENAME_KEY = "XmlFilename";

        /// <summary>
        /// These are the element names of the skeleton document; USERNODE is both the
        /// sectionGroup's name attribute and the element that holds the sections.
        /// </summary>
        private static readonly string XMLROOT = "configuration";
        private static readonly string CONFIGNODE = "configSections";
        private static readonly string GROUPNODE = "sectionGroup";
        private static readonly string USERNODE = "userSettings";

        /// <summary>
        /// The path fields are resolved once and reused while both stay non-blank.
        /// settingsSectionName is recomputed on every call. xmlDoc is kept between reads but
        /// dropped before each save.
        /// </summary>
        private string settingsFilename = string.Empty;
        private string settingsPath = string.Empty;
        private string settingsSectionName = string.Empty;
        private XmlDocument xmlDoc;

        /// <summary>
        /// Builds the skeleton used when no file exists or the file fails to load: an XML
        /// declaration, a configuration root, configSections with one userSettings sectionGroup,
        /// and an empty userSettings element. Sections are added later by InitializeSettingsFile.
        /// </summary>
        private XmlDocument GetXmlDocTemplate()
        {

            XmlDocument docTemplate = new XmlDocument();

            XmlDeclaration xmldecl = docTemplate.CreateXmlDeclaration("1.0", "utf-8", null);
            docTemplate.AppendChild(xmldecl);

            XmlElement configRoot = docTemplate.CreateElement(XmlSettingsProvider.XMLROOT);

            docTemplate.AppendChild(configRoot);

            XmlElement configSections = docTemplate.CreateElement(XmlSettingsProvider.CONFIGNODE);

            // Prepended so configSections is the root's first child, ahead of the userSettings
            // element appended below, matching the layout of a .config file.
            docTemplate.DocumentElement.PrependChild(configSections);

            XmlElement groupSectionTemplate = docTemplate.CreateElement(XmlSettingsProvider.GROUPNODE);
            groupSectionTemplate.SetAttribute("name", XmlSettingsProvider.USERNODE);
            groupSectionTemplate.SetAttribute("type", "System.Configuration.UserSettingsGroup");

            configSections.AppendChild(groupSectionTemplate);

            XmlElement userSection = docTemplate.CreateElement(XmlSettingsProvider.USERNODE);

            docTemplate.DocumentElement.AppendChild(userSection);

            return docTemplate;

        }

        public override string ApplicationName
        {

            get;
            set;
        }


        public override void Initialize(string name, NameValueCollection config)
        {
            // A blank name falls back to the executing assembly's name, and to the process name if
            // that lookup throws. ApplicationName later becomes a folder under the settings
            // directory.
            if (string.IsNullOrWhiteSpace(name))
            {
                try
                {
                    ApplicationName = Assembly.GetExecutingAssembly().GetName().Name;
                }

                catch (Exception)
                {
                    ApplicationName = Process.GetCurrentProcess().ProcessName;
                }

            }
            else
            {
                ApplicationName = name;
            }

            base.Initialize(ApplicationName, config);

        }

        public override SettingsPropertyValueCollection
           GetPropertyValues(SettingsContext sContext, SettingsPropertyCollection settingsColl)
        {
            this.InitializeSettingsFile(sContext);

            SettingsPropertyValueCollection provCollection = new SettingsPropertyValueCollection();

            foreach (SettingsProperty setProp in settingsColl)
            {

                // IsDirty is false because the value comes straight from the file. The base class
                // converts SerializedValue to the property's type when PropertyValue is read.
                SettingsPropertyValue propVal = new SettingsPropertyValue(setProp)
                {
                    IsDirty = false,
                    SerializedValue = this.GetSetting(setProp)
                };

                provCollection.Add(propVal);
            }

            return provCollection;
        }

        public override void SetPropertyValues(SettingsContext sContext, SettingsPropertyValueCollection settingsColl)
        {
            //when your .setting page call Save method, this procedure fires. In here,
            //loop through all items in the collection and save them to a file with the SetSetting method

            if (this.xmlDoc != null)
            {

                // Dropping the cached document makes InitializeSettingsFile reload the file, so
                // the changes are applied to what is on disk now rather than to the copy loaded at
                // the last read.
                this.xmlDoc = null;
            }

            this.InitializeSettingsFile(sContext);

            foreach (SettingsPropertyValue setProp in settingsColl)
            {
                this.SetSetting(setProp);
            }

            // XmlDocument.Save needs the directory to exist, and on a first save the folder chosen
            // by InitializeSettingsFile may not be there yet.
            if (!Directory.Exists(settingsPath))
            {

                Directory.CreateDirectory(settingsPath);
            }

            xmlDoc.Save(settingsFilename);
        }

        private void InitializeSettingsFile(SettingsContext sContext)
        {

            // Runs only while either path field is blank, so the location chosen on the first call
            // sticks for the life of the provider.
            if (string.IsNullOrWhiteSpace(settingsFilename) || string.IsNullOrWhiteSpace(settingsPath))
            {
                string settingsDir = string.Empty;

                if (sContext.ContainsKey(XML_FILENAME_KEY))
                {
                    log.Debug("Getting Setting file path from SettingContext...");

                    // A path from the context is used as given; its directory becomes settingsPath
                    // for the directory check before saving.
                    settingsFilename = sContext[XML_FILENAME_KEY] as string;

                    settingsPath = Path.GetDirectoryName(settingsFilename);

                }
                else
                {
                    log.Debug("Getting Setting file path from Application Properties...");

                    settingsDir = GetApplicationSettingsDirectory();

                    if (string.IsNullOrEmpty(settingsDir))
                    {
                        log.Debug("The Application Properties does not contain the the Setting file property. Setting the default one...");

                        settingsDir = ConfigurationExtensions.GetSparkClientConfigurationDirectory();

                    }

                    // With settingsDir "dir", ApplicationName "App" and an assembly name of
                    // "Host", settingsPath is dir\App and settingsFilename is dir\App\Host.config.
                    settingsPath = Path.Combine(settingsDir, ApplicationName);

                    settingsFilename = Path.Combine(settingsPath, ApplicationInfo.AssemblyNameWithoutExtension + ".config");

                }

                log.InfoFormat("Set the Settings file path equal to: {0}", settingsFilename);

            }

            // Recomputed on every call because the context passed in decides the group. GroupName
            // "G" with no SettingsKey gives section "G", and SettingsKey "K" gives "G.K". This
            // name is both the element name and the XPath step used by every lookup below.
            var settingsKey = (string)sContext["SettingsKey"];

            settingsSectionName = string.IsNullOrWhiteSpace(settingsKey) ?
                                  (string)sContext["GroupName"] :
                                  string.Format("{0}.{1}", (string)sContext["GroupName"], settingsKey);

            if (xmlDoc == null)
            {
                if (File.Exists(settingsFilename))
                {
                    try
                    {
                        xmlDoc = new XmlDocument();
                        // With no resolver, external resources referenced by the file, such as a
                        // DTD, are not fetched while loading.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(settingsFilename);
                    }
                    catch
                    {
                        // An unreadable or malformed file is replaced by a fresh skeleton, so its
                        // old contents are lost at the next save.
                        xmlDoc = this.GetXmlDocTemplate();
                    }
                }
                else
                {
                    xmlDoc = this.GetXmlDocTemplate();
                }

            }

            // Both checks also run on loaded files, so a file missing this group's declaration or
            // element gains them before any value is read or written. They must follow the
            // section-name step above.
            if (!this.UserSectionInSectionGroupExists())
            {

                this.AddUserSectionOnSectionGroup();
            }

            if (this.GetUserSection() == null)
            {
                this.AddUserSection();
            }

        }

        // Kept apart so that a settings file named in the context never needs the WPF Application.
        private static string GetApplicationSettingsDirectory()
        {
            // A missing entry or a non-string value yields null, which the caller treats as no
            // configured directory.
            return Application.Current.Properties[Constants.SETTINGS_FILEPATH_PROPERTYNAME] as string;
        }

        /// <summary>
        /// Returns the serialized text of the setting's value element, or a default when the lookup
        /// throws, such as the NullReferenceException from a missing setting node. The result
        /// becomes SerializedValue in GetPropertyValues.
        /// </summary>
        private object GetSetting(SettingsProperty setProp)
        {
            object ret;

            try
            {
                // String settings are read as plain text; other serializations keep their inner
                // markup so the XML serializer can rebuild the object.
                if (setProp.SerializeAs.ToString() == "String")
                {
                    return xmlDoc.SelectSingleNode(string.Format("//{0}/setting[@name='{1}']",
                                                    this.settingsSectionName,
                                                    setProp.Name)).FirstChild.InnerText;

                }
                return xmlDoc.SelectSingleNode(string.Format("//{0}/setting[@name='{1}']",
                                    this.settingsSectionName, setProp.Name)).FirstChild.InnerXml ?? "";

            }
            catch
            {

                // Fallback order: String settings take the default's text, and other types take
                // the default's text as is unless the property is a StringCollection. With no
                // default the result is an empty string.
                if (setProp.DefaultValue != null)
                {
                    if (setProp.SerializeAs.ToString() == "String")
                    {
                        ret = setProp.DefaultValue.ToString();
                    }
                    else
                    {
                        var strType = setProp.PropertyType.ToString();


                        var strValue = setProp.DefaultValue.ToString();

                        if (strType != "System.Collections.Specialized.StringCollection")
                        {
                            return strValue;
                        }

                        //here's an example using String Array wrapped in xml String, for .NET 2.0 no Generics
                        var serString = new XmlSerializer(typeof(string[]));

                        // For a StringCollection, the default is parsed as an XML-serialized
                        // string array and its items are copied into a new StringCollection, which
                        // is returned as the value itself instead of text.
                        var stream = new XmlTextReader(strValue, XmlNodeType.Element, null);

                        var items = (string[])serString.Deserialize(stream);

                        if (strType == "System.Collections.Specialized.StringCollection")
                        {
                            var sc = new StringCollection();

                            sc.AddRange(items);

                            return sc;
                        }
                        return "";
                    }

                }
                else
                {
                    ret = "";
                }

            }

            return ret;
        }

        /// <summary>
        /// Writes one setting into xmlDoc. An existing value element is overwritten in place;
        /// otherwise a new setting element with a serializeAs attribute and a value child is
        /// appended to the group's section. Nothing is saved here; SetPropertyValues saves after
        /// all settings are written.
        /// </summary>
        private void SetSetting(SettingsPropertyValue setProp)
        {
            XmlNode settingNode = null;

            try
            {

                settingNode = this.xmlDoc.SelectSingleNode(string.Format("//{0}/setting[@name='{1}']",
                                                                        this.settingsSectionName,
                                                                        setProp.Name)).FirstChild;
            }
            catch
            {

                // A missing setting node throws on FirstChild, and this catch turns that into null
                // so a new node is created below.
                settingNode = null;
            }

            if (settingNode != null)
            {

                if (setProp.Property.SerializeAs.ToString() == "String")
                {
                    settingNode.InnerText = Convert.ToString(setProp.SerializedValue);
                }
                else
                {

                    // The serializer's leading utf-16 declaration is stripped because a
                    // declaration may only open a document and cannot be set as element content.
                    settingNode.InnerXml = Convert.ToString(setProp.SerializedValue)
                                                                  .Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "");
                }
            }
            else
            {

                // InitializeSettingsFile has already ensured this section exists for the current
                // settingsSectionName.
                XmlNode userSection = this.GetUserSection();

                XmlElement newSetting = this.xmlDoc.CreateElement("setting");

                newSetting.SetAttribute("name", setProp.Name);

                if (setProp.Property.SerializeAs.ToString() == "String")
                {

                    newSetting.SetAttribute("serializeAs", "String");
                }
                else
                {

                    newSetting.SetAttribute("serializeAs", "Xml");
                }

                userSection.AppendChild(newSetting);

                XmlElement valueElement = this.xmlDoc.CreateElement("value");

                if (setProp.Property.SerializeAs.ToString() == "String")
                {

                    valueElement.InnerText = Convert.ToString(setProp.SerializedValue);
                }
                else
                {

                    valueElement.InnerXml = Convert.ToString(setProp.SerializedValue)
                                             .Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "");
                }

                newSetting.AppendChild(valueElement);

            }

        }

        /// <summary>
        /// Finds the group's element anywhere in the document. An XPath error is swallowed and
        /// reported as null, which InitializeSettingsFile treats as a missing section.
        /// </summary>
        private XmlNode GetUserSection()
        {

            try
            {
                return this.xmlDoc.SelectSingleNode("//" + this.settingsSectionName);

            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// Appends the group's element under the first userSettings element, which the template or
        /// a loaded file provides.
        /// </summary>
        private void AddUserSection()
        {
            XmlNode sectionGroup = this.xmlDoc.SelectSingleNode("//" + XmlSettingsProvider.USERNODE);

            XmlElement newSection = this.xmlDoc.CreateElement(this.settingsSectionName);

            sectionGroup.AppendChild(newSection);

        }

        /// <summary>
        /// Looks for the group's section declaration anywhere in the document; an XPath error
        /// counts as not found.
        /// </summary>
        private bool UserSectionInSectionGroupExists()
        {
            try
            {

                return this.xmlDoc.SelectSingleNode(string.Format("//section[@name='{0}']",
                                                                    this.settingsSectionName)) != null;
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// Declares the group in the first sectionGroup found, writing the ClientSettingsSection
        /// type as an assembly-qualified name, as in a standard .config file.
        /// </summary>
        private void AddUserSectionOnSectionGroup()
        {
            XmlNode sectionGroup = this.xmlDoc.SelectSingleNode("//" + XmlSettingsProvider.GROUPNODE);

            XmlElement newSection = this.xmlDoc.CreateElement("section");

            newSection.SetAttribute("name", this.settingsSectionName);

            newSection.SetAttribute("type", typeof(ClientSettingsSection).AssemblyQualifiedName);

            sectionGroup.AppendChild(newSection);
        }
    }

}
