using System;
using System.Collections.Generic;
using Soap.Mapping.ClientModel.Factory;
using Soap.MVVM;

namespace Soap.Models
{
    /// <summary>
    /// Model for an arrowhead type: the arrow style decides which of the other arrowhead
    /// parameters apply.
    /// </summary>
    [Serializable]
    public class ArrowheadPropertyTypeDetails : NotifyPropertyBase
    {
        /// <summary>
        /// The arrow style value that makes a dependent parameter editable: width angle and
        /// closed apply to the arrow style, the heavy end pen weight to the heavy end tick mark.
        /// </summary>
        public static IEnumerable<KeyValuePair<long, int>?> GetControllingParameters(GuardianParameter guardianParameter)
        {
            var controlling = new List<KeyValuePair<long, int>?>();
            var arrowStyle = GuardianParameterFactory.ArrowStyle.Key;
            if (guardianParameter?.ID == GuardianParameterFactory.ArrowWidthAngle.Key ||
                guardianParameter?.ID == GuardianParameterFactory.ArrowClosed.Key)
                controlling.Add(new KeyValuePair<long, int>(arrowStyle, (int)ArrowStyleType.Arrow));
            else if (guardianParameter?.ID == GuardianParameterFactory.HeavyEndPenWeight.Key)
                controlling.Add(new KeyValuePair<long, int>(arrowStyle, (int)ArrowStyleType.HeavyEndTickMark));
            return controlling;
        }
    }
}
