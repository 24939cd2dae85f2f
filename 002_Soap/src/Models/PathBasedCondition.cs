using System;

namespace Soap.Models
{
    /// <summary>
    /// One condition on a file's path in a file type rule: the path is compared with the value
    /// as a string rule compares (begins with, contains, ...).
    /// </summary>
    [Serializable]
    public class PathBasedCondition : StringRule
    {
    }
}
