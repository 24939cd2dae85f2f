/*
 * Holds a nullable U/V pair that is stored in JSON as "U" and "V", and exposes it through
 * IUVOrigin as plain doubles.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.GuardianDTOContract;

namespace Soap.Models
{
    [Serializable]
    public class UVOrigin : IUVOrigin
    {
        public UVOrigin()
        {
        }

        public UVOrigin(double? v = default(double?), double? u = default(double?))
        {
            V = v;
            U = u;
        }

        [JsonProperty(PropertyName = "V")]
        public double? V { get; set; }

        [JsonProperty(PropertyName = "U")]
        public double? U { get; set; }

        /// <summary>
        /// Reading through the interface turns an unset coordinate into 0, so unset and zero look
        /// alike. Setting through it always stores a value.
        /// </summary>
        double IUVOrigin.U { get => this.U.GetValueOrDefault(); set => this.U = value; }
        double IUVOrigin.V { get => this.V.GetValueOrDefault(); set => this.V = value; }
    }
}
