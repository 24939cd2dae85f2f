using System;

namespace Soap.Models
{
    /// <summary>
    /// One condition on a file's path in a file type rule.
    /// </summary>
    [Serializable]
    public class PathBasedCondition
    {
    }
}
