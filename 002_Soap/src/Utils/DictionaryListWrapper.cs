/*
 * Maps each key to a list, creating the dictionary on first use and an empty list for any
 * requested key that isn't stored yet.
 */
using System.Collections.Generic;

namespace Soap.Utils
{
    public class DictionaryListWrapper<keyType, valueType>
    {
        Dictionary<keyType, List<valueType>> ValueList { get; set; }

        /// <summary>
        /// Returns the stored list itself, so adding to it changes what later calls see; a missing
        /// key is stored with a new empty list. A null key throws from Dictionary.
        /// </summary>
        public List<valueType> GetList(keyType key)
        {
            if (ValueList == null)
                ValueList = new Dictionary<keyType, List<valueType>>();

            List<valueType> value;
            if (ValueList.ContainsKey(key))
            {
                value = ValueList[key];
            }
            else
            {
                value = new List<valueType>();
                ValueList.Add(key, value);
            }

            return value;
        }

        public void SetList(keyType key, List<valueType> valueList)
        {
            if (ValueList == null)
                ValueList = new Dictionary<keyType, List<valueType>>();
				
            if(ValueList != null)
            {
                if (ValueList.ContainsKey(key))
                {
                    ValueList[key] = valueList;
                }
                else
                {
                    ValueList.Add(key, valueList);
                }
            }
        }

        /// <summary>
        /// GetList runs first so the dictionary exists; it also adds the key, which is then removed
        /// straight away.
        /// </summary>
        public void RemoveList(keyType key)
        {
            this.GetList(key);

            if (ValueList.ContainsKey(key))
            {
                ValueList.Remove(key);
            }
        }
    }
}
