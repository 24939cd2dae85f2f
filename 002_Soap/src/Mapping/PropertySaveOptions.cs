namespace Soap.Mapping
{
    /// <summary>
    /// Which parts of a property an update writes: its name, its content (settings and
    /// parameters) and the link to its cloud property (the GUID).
    /// </summary>
    public class PropertySaveOptions
    {
        public bool SaveName { get; set; }

        public bool SaveContent { get; set; }

        public bool SaveGuid { get; set; }
    }
}
