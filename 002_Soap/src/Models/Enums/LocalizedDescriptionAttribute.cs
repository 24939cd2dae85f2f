using System;
using System.ComponentModel;

namespace Soap.Models.Enums
{
    /// <summary>
    /// A Description whose text is read from the program's resources by key, in the current UI
    /// culture, so GetDescription shows the translated caption. A key the resources do not hold
    /// shows as the key itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        public LocalizedDescriptionAttribute(string resourceKey) : base(resourceKey)
        {
            ResourceKey = resourceKey;
        }

        public string ResourceKey { get; }

        public override string Description =>
            Soap.Properties.Resources.ResourceManager.GetString(ResourceKey, Soap.Properties.Resources.Culture) ?? ResourceKey;
    }
}
