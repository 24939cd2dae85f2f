using Newtonsoft.Json;


namespace Soap.Models
{
    
    /// <summary>
    /// Pair of strings whose JSON names are "m_Item1" and "m_Item2", the field names of a
    /// serialized .NET Tuple.
    /// </summary>
    public class TupleStringString
    {
        /// <summary>
        /// Initializes a new instance of the TupleStringString class.
        /// </summary>
        public TupleStringString() { }

        /// <summary>
        /// Initializes a new instance of the TupleStringString class.
        /// </summary>
        public TupleStringString(string mItem1 = null, string mItem2 = null)
        {
            MItem1 = mItem1;
            MItem2 = mItem2;
        }
        
        /// <summary>
        /// The names must stay "m_Item1" and "m_Item2" to match that shape.
        /// </summary>
        [JsonProperty(PropertyName = "m_Item1")]
        public string MItem1 { get; set; }

        [JsonProperty(PropertyName = "m_Item2")]
        public string MItem2 { get; set; }

    }
}
