using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Soap.Extensions;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Revit.Updaters;
using System.Collections.Generic;
using System.Linq;

namespace Soap.GuardianLists
{
    internal class GuardianListFactory
    {

        private static GuardianList GetProfileGuardianList(Document document, GuardianListType guardianListType, ProfileFamilyUsage profileFamilyUsage)
        {
            var elementProfiles = ElementStore.GetProfiles(document);

            var profileIds = FamilyUtils.GetProfileSymbols(document, profileFamilyUsage, false);
            var guardianList = GuardianList.Create(
                    DisplayObjectUtils.GetGuardianListFromElementTypes(
                        elementProfiles.Where(x => profileIds?.Any(e => e.GetIdValue() == x.Id.GetIdValue()) == true),
                        " : ", ""),
                    false, guardianListType);
            // Index 0 is reserved for a "Default" entry backed by ElementId.InvalidElementId, so
            // it is inserted after the list is built; consumers see it first and must treat the
            // invalid id as "no specific profile".
            guardianList.DisplayObjects.Insert(0, Soap.GuardianLists.DisplayObject.ElementBasedDisplayObject.Create(ElementId.InvalidElementId, "Default", null));
            return guardianList;
        }
        private static KeyValuePair<int, string> GetMaterial(int materialId, FabricationConfiguration fabricationConfiguration)
        {
            var group = fabricationConfiguration.GetMaterialGroup(materialId);
            // A group prefix appears only when the group is non-empty, e.g. group "Steel", name
            // "Galv" gives "Steel: Galv"; no group gives "Galv".
            return new KeyValuePair<int, string>(materialId, $"{(string.IsNullOrEmpty(group) ? string.Empty : (group + ": "))}{fabricationConfiguration.GetMaterialName(materialId)}");
        }
        private static KeyValuePair<int, string> GetSpcification(int specId, FabricationConfiguration fabricationConfiguration)
        {
            var group = fabricationConfiguration.GetSpecificationGroup(specId);
            return new KeyValuePair<int, string>(specId, $"{(string.IsNullOrEmpty(group) ? string.Empty : (group + ": "))}{fabricationConfiguration.GetSpecificationName(specId)}");
        }
        public static GuardianList Create(List<string> stringList)
        {
            // String lists carry no element type, so they are tagged as a custom supplied list.
            return GuardianList.Create(DisplayObjectUtils.GetGuardianListFromStringList(stringList), false, GuardianListType.Undefined_customSuppliedList);
        }
    }
}
