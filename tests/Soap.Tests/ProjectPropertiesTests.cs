using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.Analytics;
using Soap.CloudProperties;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Mapping;
using Soap.Models;
using Xunit;

namespace Soap.Tests
{
    // The Project button's dialogs, below their windows (their view models and the property manager name WPF types):
    // the read of the document, the writes that the line style, view filter and shared parameter Apply buttons make,
    // and the history the dialogs read from the changeset buffer.
    public class ProjectPropertiesTests
    {
        [Fact]
        public void TheDocumentReadFindsItsFillAndLinePatterns()
        {
            var doc = new Document(null, "project");
            FillPatternElement.Create(doc, new FillPattern("Diagonal", FillPatternTarget.Drafting));
            FillPatternElement.Create(doc, new FillPattern("Cross", FillPatternTarget.Model));
            LinePatternElement.Create(doc, new LinePattern("Dash"));

            Assert.Equal(new[] { "Cross", "Diagonal" }, ElementStore.GetAllFillPatterns(doc).Select(x => x.Name).OrderBy(x => x));
            Assert.Equal(new[] { "Dash" }, ElementStore.GetAllLinePatterns(doc).Select(x => x.Name));
        }

        [Fact]
        public void AppliedLineStyleTakesTheEditedWeightAndPattern()
        {
            var doc = new Document(null, "project");
            var dash = LinePatternElement.Create(doc, new LinePattern("Dash"));
            var lines = new Category(new ElementId(BuiltInCategory.OST_Lines), "Lines");
            doc.Settings.Categories.Insert(lines.Name, lines);
            var style = doc.Settings.Categories.NewSubcategory(lines, "Red");
            var edited = new CloudProperty { LineStyleDetails = new LineStylePropertyDetails { LineWeight = 5, LinePatternName = "Dash" } };

            LineStylesAdapter.Update(doc, style, edited, new PropertySaveOptions { SaveContent = true });

            Assert.Equal(5, style.GetLineWeight(GraphicsStyleType.Projection));
            Assert.Equal(dash.Id, style.GetLinePatternId(GraphicsStyleType.Projection));
        }

        [Fact]
        public void AppliedViewFilterTakesTheCheckedCategories()
        {
            var doc = new Document(null, "project");
            var filter = ParameterFilterElement.Create(doc, "Doors only", new List<ElementId> { new ElementId(BuiltInCategory.OST_Walls) });
            var edited = new CloudProperty { ViewFilterDetails = new ViewFilterPropertyDetails { Categories = new List<GuardianCategory> { new GuardianCategory((long)BuiltInCategory.OST_Doors, "Doors") } } };

            using (var transaction = new Transaction(doc))
            {
                transaction.Start("View filters");
                ViewFiltersAdapter.UpdateViewFilterInProject(doc, filter, edited, null, new PropertySaveOptions { SaveContent = true });
                transaction.Commit();
            }

            Assert.Equal(new[] { new ElementId(BuiltInCategory.OST_Doors) }, filter.GetCategories());
        }

        [Fact]
        public void APulledViewFilterWithoutRulesIsCreatedWithItsCategories()
        {
            var doc = new Document(null, "project");
            var pulled = new CloudProperty { PropertyBasicInfo = new PropertyBasicInfo { PropertyName = "Doors only" }, ViewFilterDetails = new ViewFilterPropertyDetails { Categories = new List<GuardianCategory> { new GuardianCategory((long)BuiltInCategory.OST_Doors, "Doors") } } };

            var created = ViewFiltersAdapter.CreateNewViewFilter(doc, pulled);

            Assert.Equal(new[] { new ElementId(BuiltInCategory.OST_Doors) }, created.GetCategories());
        }

        [Fact]
        public void AViewFilterRuleValueIsReadAsWrittenUnderACommaCulture()
        {
            // A double rule's value as written on any machine (the rules themselves, GuardianFilterRule, name WPF types).
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(1.5, ViewFiltersAdapter.Get<double>("1.5"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AppliedSharedParameterTakesTheEditedGroupAndCategories()
        {
            var doc = new Document(null, "project");
            var walls = new Category(new ElementId(BuiltInCategory.OST_Walls), "Walls");
            var doors = new Category(new ElementId(BuiltInCategory.OST_Doors), "Doors");
            doc.Settings.Categories.Insert(walls.Name, walls);
            doc.Settings.Categories.Insert(doors.Name, doors);
            var parameter = SharedParameterElement.Create(doc, new ExternalDefinition("Fire rating", null, Guid.NewGuid()));
            var bound = new CategorySet();
            bound.Insert(walls);
            doc.ParameterBindings.Insert(parameter.GetDefinition(), new InstanceBinding(bound), parameter.GetDefinition().GetGroupTypeId());
            var edited = new CloudProperty { ParameterDetails = new ParameterPropertyDetails
            {
                GuardianParameterDefinition = new GuardianParameterDefinition(groupId: "autodesk.parameter.group:identityData-1.0.0"),
                Categories = new List<GuardianCategory> { new GuardianCategory((long)BuiltInCategory.OST_Walls, "Walls"), new GuardianCategory((long)BuiltInCategory.OST_Doors, "Doors") }
            } };

            ParameterAdapter.Update(doc, parameter, edited, null, new PropertySaveOptions { SaveContent = true });

            Assert.Equal("autodesk.parameter.group:identityData-1.0.0", parameter.GetDefinition().GetGroupTypeId().TypeId);
            Assert.Equal(new[] { walls.Id, doors.Id }, ((ElementBinding)doc.ParameterBindings.get_Item(parameter.GetDefinition())).Categories.Select(x => x.Id));
        }

        [Fact]
        public void TypeEditsThatChangeNoFamilyParameterStayInTheHistory()
        {
            ChangesetV2 TypeEdit(int minute, string user, PropertyType kind) => new ChangesetV2
            {
                ChangeDate = new DateTime(2024, 1, 1, 10, minute, 0),
                Username = user,
                Transactions = new List<string> { "Modify type attributes" },
                ChangeRecords = new List<ChangeRecordV2> { new ChangeRecordV2 { ElementPIInfo = new PropertyIdentity { PropertyType = (int)kind } } },
                SubFamilyChangeRecords = new List<SubFamilyChangeRecord>()
            };
            var cookie = Guid.NewGuid().ToString();
            var otherUsersFloorType = TypeEdit(0, "bob", PropertyType.SystemFamily);
            var doorParameter = TypeEdit(1, "ann", PropertyType.Parameter);
            var wallType = TypeEdit(2, "ann", PropertyType.SystemFamily);
            AnalyticsBuffer.Instance.Push(cookie, new List<ChangesetV2> { otherUsersFloorType, doorParameter, wallType });

            // Newest first; the wall type edit opens no run, and the floor type edit closes the door's.
            Assert.Equal(new[] { wallType, doorParameter, otherUsersFloorType }, AnalyticsStorageHelper.GetBufferredChangesets(cookie, false, false));
        }

        [Fact]
        public void AMappingMadeInReadOnlyMappingModeIsOneTime()
        {
            // As a rename's mapping is made (MappingContainer.Create), with the one-time argument false.
            var source = new PropertyIdentifier { ItemName = "Wall 1", PropertyType = (int)PropertyType.SystemFamily };
            var destination = new PropertyIdentifier { ItemName = "Wall 2", PropertyType = (int)PropertyType.SystemFamily };

            var container = Soap.Mapping.ClientModel.MappingContainer.Create(null, source, destination, false, GuardianInteractionMode.Readonly, null);

            Assert.True(container.IsOneTimeMapping);
        }
    }
}
