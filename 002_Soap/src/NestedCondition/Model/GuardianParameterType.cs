using System;

namespace Soap.Models
{
    /// <summary>
    /// An entry of a parameter condition's picker: with no Id it stands for a whole data type
    /// (SpecTypeId), with an Id for one parameter of that type.
    /// </summary>
    [Serializable]
    public class GuardianParameterType
    {
        public string SpecTypeId { get; set; }

        public long? Id { get; set; }

        public string Name { get; set; }

        public bool IsApplicable { get; set; }
    }
}
