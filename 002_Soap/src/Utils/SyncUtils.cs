/*
 * Warns that elements are checked out by someone else and, optionally, flags each affected
 * property item with the "CHECKEDOUT" validation issue. The collection overload chooses between a
 * bulleted multi-item message and the single-item overload. Both paths build their text in
 * ShowCheckedoutDialog, which picks "is" or "are" to match.
 */
using System.Collections.Generic;
using System.Linq;
using Soap.GuardianPropertyContract;
using Soap.MessageDialogs;

namespace Soap.Utils
{
    public class SyncUtils
    {
        public static void ShowElementCannotBeCheckedoutMessage(IPropertyItem propertyItem, bool processValidation = true)
        {
            ShowCheckedoutDialog(propertyItem.Name, multipleElements: false);

            if (processValidation)
                propertyItem.ProcessValidationIssue("CHECKEDOUT");
        }
        /// <summary>
        /// Does nothing for an empty sequence. With more than one item, the names are listed one
        /// per line, each indented by a tab and a bullet.
        /// </summary>
        public static void ShowElementCannotBeCheckedoutMessage(IEnumerable<IPropertyItem> propertyItems, bool processValidation = true)
        {
            if (propertyItems.Any())
            {
                var isMulti = propertyItems?.Count() > 1;

                if (isMulti)
                    ShowCheckedoutDialog("\n\t• " + string.Join("\n\t• ", propertyItems.Select(x => x.Name)) + "\n", isMulti);
                else
                    ShowElementCannotBeCheckedoutMessage(propertyItems.FirstOrDefault(), processValidation);

                if (processValidation)
                    propertyItems.ToList().ForEach(x => x.ProcessValidationIssue("CHECKEDOUT"));
            }
        }
        
        private static void ShowCheckedoutDialog(string propertyNamepart, bool multipleElements)
        {
            var v1 = multipleElements ? "are" : "is";
            MessageDialog.ShowOKDialog($"Cannot proceed with the action as {propertyNamepart} {v1} checked out by someone else.", MessageDialogStyle.Warning);
        }
    }
}
