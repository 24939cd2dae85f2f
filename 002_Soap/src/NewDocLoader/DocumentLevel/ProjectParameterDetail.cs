/*
 * Holds project-parameter details for a Revit document: type parameter names paired with an id or
 * guid, instance parameter names, the main document, and the project's family instances keyed by
 * element id.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.NewDocLoader.DocumentLevel {
    public class ProjectParameterDetail {
        public List<String> ProjectParameterNames {
            get {
                // Rebuilt on every read as the union of type and instance names, so a name that
                // appears in both lists comes out once.
                return TypeProjectParameterNames_nameAndIdOrGuid.Select(x => x.Item1)
                    .Union(InstanceProjectParameterNames).ToList();

            }
        }
        public List<Tuple<string, Object>> TypeProjectParameterNames_nameAndIdOrGuid { get; set; } = new List<Tuple<string, object>>();

        public List<String> InstanceProjectParameterNames { get; set; } = new List<string>();

        public Document MainDocument { get; set; }

        public List<Tuple<ElementId, FamilyInstance>> AllFamilyInstancesInProject { get; set; } = new List<Tuple<ElementId, FamilyInstance>>();
    }
}
