/*
 * Declares an empty serializable model deriving from NotifyPropertyBase.
 */
using System;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class LevelTypeDetail : NotifyPropertyBase
    {
    }
}
