/*
 * Converts the ordinate dimension settings of a dimension type in both directions between Revit's
 * OrdinateDimensionSetting and the guardian parameter model, and can also write a fixed default
 * setting. Going from Revit, each enum is stored as an integer. The origin tick mark is linked to
 * the guardian property of a matching system family type through one property association, and
 * then element values are populated. Going back to Revit, the integer-backed enums are mapped case
 * by case, and any value without its own case falls back to a default. All methods are static and
 * keep no state between calls.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Models;
using Soap.GuardianDTOContract;
using Soap.GuardianPropertyContract;
using Soap.Mapping.ClientModel;
using Soap.Mapping.ClientModel.Factory;
using Soap.NewDocLoader.DocumentLevel;
using OrdinateTextOrientationType = Soap.Models.Enums.OrdinateTextOrientationType;
using OrdinateTextPositionType = Soap.Models.Enums.OrdinateTextPositionType;
using OrdinateOriginVisibilityType = Soap.Models.Enums.OrdinateOriginVisibilityType;
using OrdinateDimensionLineStyleType = Soap.Models.Enums.OrdinateDimensionLineStyleType;
using OrdinateDimensionSetting = Soap.Models.OrdinateDimensionSetting;

namespace Soap.ClientModel.SpecialParameters
{
    public class OrdinateDimensionSettingAdapter
    {
        /// <summary>
        /// Prepares ordinate dimension setting for guardian
        /// </summary>
        public static void PrepareGuardainOrdinateDimensionSettingFromRevit(GuardianParameter parameter, Autodesk.Revit.DB.OrdinateDimensionSetting revitOrdinateDimensionSetting, Models.CloudProperty cloudProperty, object documentEntityManager)
        {
            // When Revit supplies no setting, nothing is written and the parameter keeps whatever
            // ordinate details it already had.
            if (revitOrdinateDimensionSetting != null)
            {
                // The enums are stored as their integer values.
                // PrepareOrdinateDimensionSettingFromGuardian reads them back through the *Enum
                // properties of the details model.
                var ordinateDimensionSetting = new Models.OrdinateDimensionSetting()
                {
                    TextOrientation = (int)revitOrdinateDimensionSetting.TextOrientation,
                    TextPosition = (int)revitOrdinateDimensionSetting.TextPosition,
                    OriginVisibility = (int)revitOrdinateDimensionSetting.OriginVisibility,
                    OriginTickMarkId = revitOrdinateDimensionSetting?.OriginTickMarkId?.GetIdValue(),
                    DimensionLineStyle = (int)revitOrdinateDimensionSetting.DimensionLineStyle,
                    LengthSegment = revitOrdinateDimensionSetting.DimensionLineLength,
                };

                // The converted values are stored first. The association list built below is then
                // attached to the parameter's OrdinateDimensionSettingDetails, replacing any list
                // that was there before.
                parameter.SetOrdinateDimensionSetting(ordinateDimensionSetting);
                var propertyAssociations = new List<IPropertyAssociation>();
                // A single association of kind SystemFamilyType_Arrowhead stands for the origin
                // tick mark. The list never holds more than this one entry.
                var propertyAssociation = new PropertyAssociation(parameter, GuardianPropertyKinds.SystemFamilyType_Arrowhead);

                propertyAssociations.Add(propertyAssociation);

                // The association is filled in before it is attached. When the tick mark id is
                // null, UpdatePropertyAssociation leaves it unpopulated, but it is still added to
                // the list.
                UpdatePropertyAssociation(parameter, revitOrdinateDimensionSetting.OriginTickMarkId?.GetIdValue(), documentEntityManager, propertyAssociation);

                parameter.OrdinateDimensionSettingDetails.PropertyAssociations = propertyAssociations;

                // Runs only after the setting and its associations are both in place on the
                // parameter.
                GuardianAssignmentFactory.PopulateElementValues(parameter, documentEntityManager);
            }
        }

        /// <summary>
        /// Links the association to the tick mark's system family type when that type can be found,
        /// and records the raw element id whenever one is given. A null id leaves the association
        /// untouched.
        /// </summary>
        public static void UpdatePropertyAssociation(GuardianParameter parameter, long? originTickMarkId, object documentEntityManager, IPropertyAssociation propertyAssociation)
        {
            if (originTickMarkId != null)
            {
                var revitDocEntityManager = documentEntityManager as RevitDocumentEntityManager;
                // The tick mark id is matched against every system family known to the manager. If
                // documentEntityManager is not a RevitDocumentEntityManager, or nothing matches,
                // systemType is null and only the element id gets set.
                var systemType = revitDocEntityManager?.SystemFamilies_All.Where(x => x.GetElementOrCategoryId().GetIdValue() == originTickMarkId.Value).FirstOrDefault();
                if (systemType != null)
                {
                    // Makes sure the family type has a sync cookie for the current workspace
                    // before that cookie is read on the next line.
                    systemType.EnsureSyncCookieGuid(systemType.Context.GuardianContext.WorkspaceInfo?.WorkspaceGuid);
                    var syncCookieGuid = systemType.SyncCookieGuid;
                    Models.CloudProperty cp = null;
                    // A counterpart property is looked for only when no cookie is available. In
                    // that case the sync item is populated first if it has not been, so that
                    // CounterpartWithSameName can be resolved.
                    if (string.IsNullOrEmpty(syncCookieGuid))
                    {
                        if (!systemType.IsSyncablePopulated)
                        {
                            ((revitDocEntityManager?.Context?.GuardianPropertyManager?.SyncDataProvider) as ProjectToCloudSyncDataProvider)?.PopulateSyncItem(systemType);
                        }
                        cp = systemType.CounterpartWithSameName?.GuardianPropertyRepresentation;
                    }
                    // A counterpart property, when found, is linked together with the cookie.
                    // Otherwise only the cookie guid is recorded, even when it is null or empty.
                    if (cp != null) propertyAssociation.SetAssociatedProperty(cp,syncCookieGuid);
                    else propertyAssociation.SetAssociatedGuid(syncCookieGuid);
                }
                // Set whenever an id was given, even when no system family type matched it.
                propertyAssociation.SetAssociatedElementId(originTickMarkId.Value);
            }
        }

        /// <summary>
        /// Prepares OrdinateDimensionSetting type for revit
        /// </summary>
        public static Autodesk.Revit.DB.OrdinateDimensionSetting PrepareOrdinateDimensionSettingFromGuardian(GuardianParameter guardianParameter)
        {
            // A null parameter or missing details yields null, and callers receive no Revit
            // setting.
            var model = guardianParameter?.OrdinateDimensionSettingDetails;
            if (model != null)
            {
                // Horizontal is the fallback: any orientation other than ParallelToWitnessLine
                // maps to it.
                var orientation = OrdinateTextOrientation.Horizontal;
                if (model.TextOrientationEnum == OrdinateTextOrientationType.ParallelToWitnessLine)
                {
                    orientation = OrdinateTextOrientation.ParallelToWitnessLine;
                }
                // Above is the fallback for every text position except NextToWitnessLine.
                var position = OrdinateTextPosition.Above;
                if (model.TextPositionEnum == OrdinateTextPositionType.NextToWitnessLine)
                {
                    position = OrdinateTextPosition.NextToWitnessLine;
                }

                // TickOnly covers every origin visibility value not handled by the two cases
                // below.
                var originVisibility = OrdinateOriginVisibility.TickOnly;
                switch (model.OriginVisibilityEnum)
                {
                    case OrdinateOriginVisibilityType.WitnessLineWithText:
                        {
                            originVisibility = OrdinateOriginVisibility.WitnessLineWithText;
                            break;
                        }

                    case OrdinateOriginVisibilityType.WitnessLineOnly:
                        {
                            originVisibility = OrdinateOriginVisibility.WitnessLineOnly;
                            break;
                        }
                }

                // Break covers every line style value other than Continuous and Segmented.
                var dimensionLineStyle = OrdinateDimensionLineStyle.Break;
                switch (model.DimensionLineStyleEnum)
                {
                    case OrdinateDimensionLineStyleType.Continuous:
                        {
                            dimensionLineStyle = OrdinateDimensionLineStyle.Continuous;
                            break;
                        }

                    case OrdinateDimensionLineStyleType.Segmented:
                        {
                            dimensionLineStyle = OrdinateDimensionLineStyle.Segmented;
                            break;
                        }
                }

                // A null LengthSegment becomes 0.0 through GetValueOrDefault.
                var revitOrdinateDimSetting = new Autodesk.Revit.DB.OrdinateDimensionSetting()
                {
                    TextOrientation = orientation,
                    TextPosition = position,
                    OriginVisibility = originVisibility,
                    DimensionLineStyle = dimensionLineStyle,
                    DimensionLineLength = model.LengthSegment.GetValueOrDefault(),
                };
                // Without a stored tick mark id the property keeps the value the new Revit object
                // starts with.
                if (model.OriginTickMarkId != null)
                {
                    revitOrdinateDimSetting.OriginTickMarkId = new ElementId(model.OriginTickMarkId.Value);
                }

                return revitOrdinateDimSetting;
            }

            return null;
        }

        /// <summary>
        /// Prepares default ordinate dimension setting
        /// </summary>
        public static void PrepareDefaultGuardianOrdinateDimensionSetting(GuardianParameter guardianParameter)
        {
            // The values are raw integer codes in the same encoding as the (int) casts used when
            // reading from Revit. The length is stored exactly as given. No tick mark is set, and
            // no property associations are created here.
            var ordinateDimensionSetting = new Models.OrdinateDimensionSetting
            {
                TextOrientation = 0,
                TextPosition = 1,
                OriginVisibility = 1,
                DimensionLineStyle = 1,
                LengthSegment = 0.0820209973753281
            };

            guardianParameter.SetOrdinateDimensionSetting(ordinateDimensionSetting);
        }
    }
}
