using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Windows;
using Soap.GuardianPropertyContract;
using Soap.Models.Enums;

namespace Soap.Models
{
    [Serializable]
    public class PropertyItemSyncInfo
    {
        [JsonProperty(PropertyName = "CounterpartItem")]
        public Soap.Model.SelectableItem<IPropertyItem> CounterpartItem { get; set; }

        [JsonProperty(PropertyName = "PrimaryPropertyItem")]
        public IPropertyItem PrimaryPropertyItem { get; set; }

        [JsonProperty(PropertyName = "ProcessAction")]
        public Action<Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> ProcessAction { get; set; }
    }
}
