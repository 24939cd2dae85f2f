/*
 * Decides whether two Revit materials match by running checks in a fixed order and stopping at the
 * first mismatch. The order is a generic CustomEqualityComparer pass over the materials, then
 * their editable parameters, then the appearance, thermal and structural assets. Any exception is
 * swallowed and reported as false, so the shown paths never return null despite the nullable
 * signature.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using System;

namespace Soap.DuplicateInterceptor
{
    public class MaterialComparer
    {

        /// <summary>
        /// Returns true if the engine can confidently compare materials and determing they are the same
        /// Returns false if the engine determing no match with certainty
        /// </summary>
        public static bool? AreEqual(Material material1, Material material2)
        {
            try
            {
                var customEqualityComparer = new CustomEqualityComparer();
                var compare = customEqualityComparer.Equals(material1, material2);
                if (!compare)
                    return compare;

                compare = AreAllParametersEqual(material1, material2);
                if (!compare)
                    return compare;

                // All asset ids, including material2's, are resolved through material1's document.
                var doc = material1.Document;

                // Get AppearanceAssets
                var appearanceAsset1 = doc.GetElement(material1.AppearanceAssetId);
                var appearanceAsset2 = doc.GetElement(material2.AppearanceAssetId);
                compare = customEqualityComparer.Equals(appearanceAsset1, appearanceAsset2);
                if (!compare)
                    return compare;

                // Thermal Properties
                var thermalAsset1 = doc.GetElement(material1.ThermalAssetId);
                var thermalAsset2 = doc.GetElement(material2.ThermalAssetId);
                compare = customEqualityComparer.Equals(thermalAsset1, thermalAsset2);
                if (!compare)
                    return compare;

                // Structural Properties
                var structuralAsset1 = doc.GetElement(material1.StructuralAssetId);
                var structuralAsset2 = doc.GetElement(material2.StructuralAssetId);
                compare = customEqualityComparer.Equals(structuralAsset1, structuralAsset2);
                return compare;
            }
            catch (Exception)
            {

            }
            // Reached only when one of the checks above threw.
            return false;
        }

        /// <summary>
        /// Walks only material1's parameters and asks whether material2 has a parameter with the
        /// same value. This means a parameter that exists only on material2 is never looked at.
        /// </summary>
        private static bool AreAllParametersEqual(Material material1, Material material2)
        {
            var parameters1 = material1.Parameters;
            var parameters2 = material2.Parameters;
            foreach (Parameter p in parameters1)
            {
                // Read-only parameters and the instance comments parameter are skipped, so
                // differences in them never make two materials unequal.
                if (p.IsReadOnly)
                    continue;
                var id = p.Id.GetIdValue();
                if (id == (int)BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS)
                    continue;
                var result = RevitPropertyEqualityComparer.DoesParameterWithSameValueExistInElement(p, material2);
                if (!result)
                    return false;
            }
            return true;
        }


    }
}
