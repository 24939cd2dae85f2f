using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Mapping;
using Soap.Models;

namespace Soap.Utils
{
    public static partial class SoapCommonUtils
    {
        /// <summary>
        /// The model's cookie, which names the project in the add-in's settings and logs.
        /// </summary>
        public static string GetProjectCookie(this Document document)
        {
            return MappingHelper.GetSoapDocumentCookie(document);
        }

        /// <summary>
        /// A name for a new configuration made from an existing one: the same name, numbered in
        /// brackets so that no configuration has it yet.
        /// </summary>
        public static string AutoGenerateProjectConfigName(string projectConfigName, List<ProjectConfig> projectConfigs)
        {
            return GenerateDuplicateNameWithBrackets(projectConfigName, projectConfigs?.Select(x => x.Name).WhereNN().ToList());
        }
    }
}
