/*
 * Pairs a family type with a family parameter, and links family parameters to the shared parameter
 * elements they come from. GetValues yields the parameter's own id followed by the ids RevitUtils
 * associates with it. ReplaceMatching, in a family document only, re-points element parameters to
 * the family parameter that matches the destination shared parameter, replaces a matching shared
 * target parameter with one named after the source, and rewrites formulas that name the source.
 * ParameterFormula splits a formula into tokens, so that only whole names outside string literals
 * are replaced, then joins them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Autodesk.Revit.DB;

using Newtonsoft.Json;

using Soap.NewDocLoader.DocumentLevel;
using Soap.Utils;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// Pairs a family type with a family parameter so that the value of that parameter in that type
    /// can be addressed, as KBPropertyDefaultValuesInFamilyManager does.
    /// </summary>
    public class FamilyTypeParamUsageTuple
    {
        public FamilyType FamilyType { get; set; } = null;
        public FamilyParameter FamilyParameter { get; set; } = null;
        public bool IsDefaultType { get; set; } = false;

        public FamilyTypeParamUsageTuple(FamilyType familyType, FamilyParameter familyParameter, bool isDefaultType)
        {
            this.FamilyType = familyType;
            this.FamilyParameter = familyParameter;
            this.IsDefaultType = isDefaultType;
        }
    }

    public class KBPropertySharedParameterInFamilyParams<ConsumedType, ConsumerType>
         : Soap.LoadIntersepter.RevitKnowledgebase.IKBPropertyGeneric<ConsumerType>
        where ConsumedType : SharedParameterElement
        where ConsumerType : FamilyParameter
    {
        public static KBPropertySharedParameterInFamilyParams<ConsumedType, ConsumerType> Create()
        {
            return new KBPropertySharedParameterInFamilyParams<ConsumedType, ConsumerType>();
        }
        

        /// <summary>
        /// The parameter's own id comes first, then the associated shared parameter ids; a null
        /// parameter skips the first yield but is still passed to RevitUtils.
        /// </summary>
        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if (((FamilyParameter)targetElement)?.Id != null)
            {
                yield return ((FamilyParameter)targetElement).Id;
            }
            foreach (var cat in RevitUtils.GetAssociatedSharedParameters(document, (FamilyParameter)targetElement))
            {
                yield return cat;
            }
        }

        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly).Any(x => x == IdToMatch);
        }

        /// <summary>
        /// Returns true when element parameters were re-associated or a shared target was replaced.
        /// Formula rewrites alone leave it false, and a non-family document returns false with no
        /// changes.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            var atLeastOneUpdated = false;
            if (document.IsFamilyDocument)
            {
                var familyManager = document.FamilyManager;


                var sourceElement = sourceWrapper.Element as ConsumedType;
                var sourceElementName = ((Element)sourceElement).Name;

                var destinationElement = destWrapper.Element as ConsumedType;
                var destinationElementName = ((Element)destinationElement)?.Name;

                // Without a family parameter for the destination, the re-association pass is
                // skipped, but the later passes still run.
                FamilyParameter destinationFamilyParameter = RevitUtils.GetFamilyParameterMatchingSharedParameter(destinationElement);

                if (destinationFamilyParameter != null)
                {
                    foreach (FamilyParameter famParam in familyManager.Parameters)
                    {
                        // Only shared family parameters carrying the source's GUID are redirected,
                        // and only when they drive at least one element parameter; each such
                        // element parameter is moved onto the destination parameter.
                        if (famParam.IsShared && famParam.GUID == sourceElement.GuidValue)
                        {
                            if (famParam.AssociatedParameters != null && !famParam.AssociatedParameters.IsEmpty)
                            {
                                foreach (Parameter par in famParam.AssociatedParameters)
                                {
                                    familyManager.AssociateElementParameterToFamilyParameter(par, destinationFamilyParameter);
                                }
                                atLeastOneUpdated = true;
                            }
                        }
                    }
                }
                if (targetElement != null && sourceElement != null)
                {
                    // Runs only when the target parameter is itself the source shared parameter.
                    if (targetElement.GUID == sourceElement.GuidValue)
                    {
                        var cFP = familyManager.Parameters.OfType<FamilyParameter>().FirstOrDefault(x => x.IsShared && x.GUID == targetElement.GUID);
                        if (cFP != null)
                        {
                            try
                            {
                                // Set before the calls that may throw, so the result stays true
                                // even when the replacement or rename fails and the exception is
                                // swallowed.
                                atLeastOneUpdated = true;
                                // The temporary name is the definition name plus the 32 hex digits
                                // of a new GUID, which gives ReplaceParameter a name unlikely to
                                // clash. The replaced parameter is then renamed to the source
                                // element's name.
                                var tmpNameFP = targetElement.Definition.Name + Guid.NewGuid().ToString().Replace("-", "");
                                var newFP = familyManager.ReplaceParameter(targetElement, tmpNameFP, targetElement.Definition.GetGroupTypeId(), targetElement.IsInstance);

                                var targetParamName = RevitUtils.GetElementName(sourceElement);
                                familyManager.RenameParameter(newFP, targetParamName);
                            }
                            catch
                            {

                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(destinationElementName))
                {
                    foreach (FamilyParameter famParam in familyManager.Parameters)
                    {
                        if (famParam.IsDeterminedByFormula && !string.IsNullOrEmpty(famParam.Formula))
                        {
                            // The substring test is only a quick filter, because Replace matches
                            // whole tokens. A formula containing Width2 but not Width as a token
                            // is set again to the same text.
                            if (famParam.Formula?.Contains(sourceElementName) ?? false)
                            {
                                var pf = new ParameterFormula(famParam.Formula);
                                pf.Replace(sourceElementName, destinationElementName);
                                familyManager.SetFormula(famParam, pf.ReTie());
                            }
                        }
                    }

                }
            }
            return atLeastOneUpdated;
        }

        /// <summary>
        /// ReTie concatenates the token values in order, so a formula that was not edited comes
        /// back unchanged.
        /// </summary>
        public class ParameterFormula
        {
            public string Formula { get; set; }
            public List<FormulaToken> Tokens { get; set; }

            public ParameterFormula(string formula)
            {
                this.Formula = formula;
                PopulateTokens();
            }

            public void PopulateTokens()
            {
                Tokens = ParameterFormula.getTokens(Formula);
            }
            public string ReTie()
            {
                return string.Join(string.Empty, Tokens.Select(x => x.Value));
            }

            /// <summary>
            /// Compares each token after trimming, because word tokens keep their inner and
            /// trailing spaces. The new value is written untrimmed, so replacing Width with Depth
            /// in "Width &gt; 2" gives "Depth&gt; 2".
            /// </summary>
            public void Replace(string token, string newToken)
            {
                Tokens.Where(x => string.Equals(x?.Value?.Trim(), token) && !x.IsStringLiteral).ToList().ForEach(x => x.Value = newToken);
            }

            /// <summary>
            /// Each character listed in endOfWordSymbols becomes its own token. A run of other
            /// characters, including inner spaces, forms one word token, so multi-word names stay
            /// whole. A space arriving with an empty buffer becomes a lone space token. A double
            /// quote that opens a token starts a literal running to the next quote, and an unclosed
            /// literal takes the rest of the text. Example: if(A &gt; 2, "x") gives if, (, A plus a
            /// space, &gt;, a lone space, 2, a comma, a lone space, the quoted x, and ).
            /// </summary>
            static List<FormulaToken> getTokens(string expression)
            {
                var endOfWordSymbols = @"()^*/+-><=,";
                List<string> tokens = new List<string>();
                var sb = new StringBuilder();
                for (int c = 0; c < expression.Length; c++)
                {
                    char i = expression[c];
                    if (sb.Length == 0 && i == '"')
                    {
                        flushSBAsAToken(tokens, sb);
                        sb.Append(i);
                        // Steps past the opening quote already appended, so the inner loop looks
                        // for the closing one; after the break, the outer loop's increment moves
                        // past the closing quote.
                        c++;
                        for (; c < expression.Length; c++)
                        {
                            i = expression[c];
                            sb.Append(i);
                            if (i == '"')
                            {
                                flushSBAsAToken(tokens, sb);
                                break;
                            }
                        }
                    }
                    else if (endOfWordSymbols.IndexOf(i) >= 0)
                    {
                        if (sb.Length > 0)
                            flushSBAsAToken(tokens, sb);
                        tokens.Add(i.ToString());
                    }
                    else if (i == ' ')
                    {
                        // A space inside a word is kept so names containing spaces survive; this
                        // is why a word before an operator ends in a space.
                        if (sb.Length > 0)
                        {
                            sb.Append(i);
                        }
                        else
                        {
                            flushSBAsAToken(tokens, sb);
                            sb.Append(i);
                            flushSBAsAToken(tokens, sb);
                        }
                    }
                    else
                        sb.Append(i);
                }
                if (sb.Length > 0)
                    flushSBAsAToken(tokens, sb);


                // A token is marked literal when it starts with a double quote, which can only
                // happen through the quoted branch, since a quote reaching a non-empty buffer is
                // appended mid-word.
                return tokens?.Select(x => new FormulaToken() { Value = x, IsStringLiteral = x?.StartsWith(@"""") ?? false }).ToList();

                // Adds the buffer as a token only when it holds text, then empties it, so calling
                // it on an empty buffer adds nothing.
                void flushSBAsAToken(List<string> tokens1, StringBuilder sb1)
                {
                    var tmp = sb1.ToString();
                    if (!string.IsNullOrEmpty(tmp))
                        tokens1.Add(tmp);
                    sb1.Clear();
                }
            }

            public class FormulaToken
            {
                public string Value { get; set; }
                public bool IsStringLiteral { get; set; } = false;
                public override string ToString()
                {
                    return Value;
                }
            }
        }
    }
}
