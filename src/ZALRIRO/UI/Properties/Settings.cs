using System.ComponentModel;
using System.Configuration;

namespace ZALRIRO.UI.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Mono stores a setting that still holds its default as an empty value, which then reads back as no valid
        /// value: every setting is given its value again before the settings are stored.
        /// </summary>
        protected override void OnSettingsSaving(object sender, CancelEventArgs e)
        {
            foreach (SettingsProperty property in Properties)
            {
                this[property.Name] = this[property.Name];
            }
            base.OnSettingsSaving(sender, e);
        }
    }
}
