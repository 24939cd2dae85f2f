/*
 * Wraps a CustomTabSettings model for binding and exposes SearchText through the ModelWrapper
 * base's GetValue/SetValue accessors.
 */
using Soap.MVVM;
using Soap.Models;

namespace Soap.CompanySettings.ProjectsFeed
{
    public class CustomTabSettingsWrapper : ModelWrapper<CustomTabSettings>
    {
        public CustomTabSettingsWrapper(CustomTabSettings model) : base(model) { }

        public string SearchText
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Gives back null rather than a wrapper when the model is null, so callers have to check
        /// the result.
        /// </summary>
        public static CustomTabSettingsWrapper Create(CustomTabSettings tabSettings)
        {
            CustomTabSettingsWrapper customTabSettingsWrapper = null;
            if (tabSettings != null)
            {
                customTabSettingsWrapper = new CustomTabSettingsWrapper(tabSettings);
            }
            return customTabSettingsWrapper;
        }
    }
}
