/*
 * Holds a mutable string key and value; both setters go through the inherited SetProperty helper,
 * and the constructor assigns through those setters rather than the backing fields.
 */
using System;
using Soap.MVVM;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class KVP : NotifyPropertyBase
    {
        private string _key;
        private string _value;

        public KVP(string k, string v)
        {
            this.Key = k;
            this.Value = v;
        }

        public string Key
        {
            get => _key;
            set => SetProperty(ref _key, value);
        }

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }
    }
}
