/*
 * Settings provider of the player: reads its user settings from userSettings/<settings class> of
 * its own .exe.config, where the export writes them (the player ships beside the exported video
 * and never saves them). Mono's default provider does not take user-scoped values from there.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;

namespace Spark.Player.Properties
{
    internal sealed class ExeConfigurationSettingsProvider : SettingsProvider
    {
        public override string ApplicationName
        {
            get { return "Spark.Player"; }
            set { }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(string.IsNullOrEmpty(name) ? GetType().Name : name, config);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            var section = ConfigurationManager.GetSection("userSettings/" + context["GroupName"]) as ClientSettingsSection;
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                var value = new SettingsPropertyValue(property) { IsDirty = false };
                var element = section != null ? section.Settings.Get(property.Name) : null;
                if (element != null && element.Value.ValueXml != null)
                {
                    // Without a stored value the property's default value stands.
                    value.SerializedValue = element.Value.ValueXml.InnerText;
                }
                values.Add(value);
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            throw new NotSupportedException("The player's settings are written by the export, not by the player.");
        }
    }
}
