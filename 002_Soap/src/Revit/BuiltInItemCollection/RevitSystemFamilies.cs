using Soap.Models;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Revit.BuiltInItemCollection
{
    /// <summary>
    /// The names of the system families whose types the add-in handles, as RevitUtils names them.
    /// </summary>
    public static class RevitSystemFamilies
    {
        public static List<string> SystemFamilyList => Enum.GetValues(typeof(GuardianPropertyKinds)).Cast<GuardianPropertyKinds>()
            .Select(x => RevitUtils.GetSystemFamilyName((int)x)).Where(x => x != null).Distinct().ToList();
    }
}
