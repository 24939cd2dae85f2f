using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.CloudProperties;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Mapping;
using Soap.Models;
using Xunit;

namespace Soap.Tests
{
    // The Project button's dialogs, below their windows (their view models and the property manager name WPF types):
    // the read of the document, and the writes that the line style and view filter Apply buttons make.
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
    }
}
