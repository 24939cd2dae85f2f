#region Namespace Declarations

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Soap.Models;

#endregion

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// Contains two layers of mapping - the session layer and the permanent layer
    /// This Handles the checking of transitive effect with a 2-layer view at the same time. This class wraps the output of `TransitiveMappingCases` in order to abstract the 2-layer view.
    /// This abstraction makes it simple to check any changes against a 2-layer view.
    /// </summary>
    public class TransitiveMappingCasesTwoLayer
    {
        #region Properties

        /// <summary>
        /// Actual model containing the list of transitive cases that will be affected by this new change versus the session layer mapping list
        /// </summary>
        public TransitiveMappingCases SessionLayerCases { get; set; }

        /// <summary>
        /// Actual model containing the list of transitive cases that will be affected by this new change versus the permanent layer mapping list
        /// </summary>
        public List<TransitiveMappingCases> PermanentLayerCasesArray { get; set; }
        #endregion
        #region Methods

        /// <summary>
        /// E.g. Assume Desk is mapped to Chair in the permanent layer. If the user changes Desk to Settee in the session layer, this mapping itself will be conflicually effected
        /// by the question "Which of them should Desk be mapped to - the permanent layer mapping or the session layer mapping. <br></br><br></br>
        ////This function checks for these kinds of issues in any of the layers. This would allow us to resolve them users in another dialogue.
        /// </summary>
        public static TransitiveMappingCasesTwoLayer DetectTransitiveMappingCases(
          EntityMappingWorkingSet entityMappingWorkingSet,
         Models.MappingInfo updatedMappingInfo)
        {
            var sessionMappings = entityMappingWorkingSet?.GetSessionMappingSet();
            List<Models.MappingInfo> permanentMappings = entityMappingWorkingSet?.GetPermanentMappingList();

            // With no saved layer there is nothing to compare against, so callers get null even
            // when the session layer alone would show effects.
            if (permanentMappings is null)
                return null;

            TransitiveMappingCasesTwoLayer tmcError = new TransitiveMappingCasesTwoLayer();
            // A null session set is passed through unchanged; this result is then used without a
            // null check.
            TransitiveMappingCases sessionError = TransitiveMappingCases.DetectTransitiveMappingCases(sessionMappings, updatedMappingInfo);

            tmcError.SessionLayerCases = sessionError;
            tmcError.PermanentLayerCasesArray = new List<TransitiveMappingCases>();

            List<Models.MappingInfo> permanentLayerSrcCandidates = new List<MappingInfo>();

            // The edited mapping is always checked against the saved layer, together with any
            // mappings the session chain would rewrite.
            permanentLayerSrcCandidates.Add(updatedMappingInfo);

            //Input the result of a chain of edits in the session layer to be checked against the permanent layer
            var tEffect = sessionError.GetTransitiveEffectPreview();
            if (tEffect != null)
            {
                // One-time results stay in the session and are never compared with the saved
                // layer.
                permanentLayerSrcCandidates.AddRange(tEffect.Select(x => x.Item2).Where(x => x != null && !x.IsOneTimeMapping).Select(m => m));
            }

            // Yields one permanent-layer result per candidate; the same saved mapping can show up
            // in several of them, which the preview removes with Distinct.
            foreach (var mappingInfo in
                permanentLayerSrcCandidates.Where(x => x != null && !x.IsOneTimeMapping))
            {
                TransitiveMappingCases permLayerError = TransitiveMappingCases.DetectTransitiveMappingCases(permanentMappings, mappingInfo);
                tmcError.PermanentLayerCasesArray.Add(permLayerError);
            }

            return tmcError;
        }

        /// <summary>
        /// A method to immediately apply all possible transitive error mappings
        /// </summary>
        public List<Models.MappingInfo> ApplyTransitiveEffect()
        {
            // Session results come first, then each permanent-layer result in candidate order; the
            // returned list is the one produced by the session layer, extended in place.
            var sessionLayerMappings = this.SessionLayerCases.ApplyTransitiveEffect();
            foreach(var permLayerSrc in this.PermanentLayerCasesArray)
            {
                sessionLayerMappings.AddRange(permLayerSrc.ApplyTransitiveEffect());
            }

            return sessionLayerMappings;                
        }

        /// <summary>
        ///  Get a 2-layer preview of the transitive effect that will be applied. This simulates the computation of all possible
        ///  transitive effects
        /// </summary>
        public List<Tuple<MappingInfo, MappingInfo>> GetTransitiveEffectPreview()
        {
            List<Tuple<MappingInfo, MappingInfo>> previews = new List<Tuple<MappingInfo, MappingInfo>>();

            previews.AddRange(this.SessionLayerCases.GetTransitiveEffectPreview());
            this.PermanentLayerCasesArray.ForEach(x => previews.AddRange(x.GetTransitiveEffectPreview()));

            // Candidates that touch the same mapping can produce identical old/new pairs, and
            // these are merged into one by the comparer.
            previews = previews.Distinct(Soap.Mapping.OldNewMappingInfoEqualityComparer.Instance).ToList();

            return previews;
        }

        /// <summary>
        /// If this is a transitive mapping category return true else false
        /// </summary>
        public bool IsTransitiveCase
        {
            get
            {
                // Checks the session layer first and stops there; otherwise it is true if any
                // saved-layer check found a case.
                if (this.SessionLayerCases.IsTransitiveCase)
                {
                    return true;
                }

                return this.PermanentLayerCasesArray.Any(x => x.IsTransitiveCase);
            }

        }

        #endregion
    }
}
