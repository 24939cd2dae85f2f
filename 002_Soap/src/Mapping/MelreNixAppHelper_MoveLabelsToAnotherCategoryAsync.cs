using Soap.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        /// <summary>
        /// Moves one label of the given label type from one category to another; true when the server moved it.
        /// </summary>
        public async Task<bool> MoveLabelToAnotherCategoryAsync(string labelGuid, int oldCategoryId, int newCategoryId, string labelType) =>
            await Instance.ApiClient.MoveLabelToAnotherCategoryAsync(CompanyId, new RequestOptionsForMoveLabelToAnotherCategory(labelType, oldCategoryId, newCategoryId, labelGuid, Username, CompanyId)).ConfigureAwait(false) == true;

        /// <summary>
        /// Moves labels of the given label type from one category to another; true when the server moved them.
        /// </summary>
        public async Task<bool> MoveLabelsToAnotherCategoryAsync(IList<string> labelGuids, int oldCategoryId, int newCategoryId, string labelType) =>
            await Instance.ApiClient.MoveLabelsToAnotherCategoryAsync(CompanyId, new RequestOptionsForMoveLabelsToAnotherCategory(labelType, oldCategoryId, newCategoryId, labelGuids, Username, CompanyId)).ConfigureAwait(false) == true;
    }
}
