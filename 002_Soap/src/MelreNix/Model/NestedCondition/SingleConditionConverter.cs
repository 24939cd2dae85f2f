/*
 * Reads a JSON array of mixed condition objects into a List<T>, choosing each element's concrete
 * class from its stored condition kind. Each element is read twice: once as
 * SingleConditionInternalBase to get the kind, then again as the class that MasterConditionFactory
 * maps that kind to. Writing is left to the serializer's default handling.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Soap.Models;
using Soap.Utils;
using MelreNix.Model.NestedCondition.Condition;
using System;
using System.Collections.Generic;

namespace MelreNix.Model.NestedCondition
{
    public class SingleConditionConverter<T> : JsonConverter where T : class, ISingleCondition
    {             
        public override bool CanConvert(Type objectType)
        {
            return ReflectionUtils.Is(objectType, typeof(ISingleCondition));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null gives a null property, not an empty list.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            JToken token = JToken.Load(reader);
            // Only arrays are handled. A single object or any other token shape yields null.
            if (token.Type == JTokenType.Array)
            {
                var dataList = new List<T>();
                foreach (JToken obj in token.Children())
                {
                    // First pass reads only the shared base fields, so the kind number is known
                    // before the real class is chosen.
                    var masterConditionType = obj.ToObject<SingleConditionInternalBase>();
                    if (masterConditionType != null)
                    {
                        var conditionClass = MasterConditionFactory.GetConditionClass(masterConditionType.MasterConditionType);
                        // Elements whose kind has no mapped class are dropped silently, so the
                        // list can be shorter than the JSON array.
                        if (conditionClass != null)
                        {
                            var conditionObject = obj.ToObject(conditionClass);
                            // If the chosen class is not a T, the `as` cast puts null into the
                            // list at that position.
                            dataList.Add(conditionObject as T);
                        }
                    }
                }

                return dataList;
            }
            return null;
        }

        /// <summary>
        /// Returning false makes Json.NET write these values with its normal serialization, so
        /// WriteJson is not called.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
