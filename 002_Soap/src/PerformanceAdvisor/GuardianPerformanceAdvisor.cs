/*
 * Runs one Revit Performance Adviser rule, chosen by a fixed GUID, against a document and streams
 * the ids of the elements its failure messages report. Both methods hold identical steps.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.PerformanceAdvisor
{
    public class GuardianPerformanceAdvisor
    {
        /// <summary>
        /// A lazy iterator: the rule executes only when the result is enumerated. If no installed
        /// rule has the GUID, the rule list is empty. An element named by several messages is
        /// yielded once per message.
        /// </summary>
        public static IEnumerable<ElementId> GetUnusedFamilyTypes(Document document)
        {
            string pa_id = "e8c63650-70b7-435a-9010-ec97660c1bda";

            Guid paId = new Guid(pa_id);

            PerformanceAdviser performanceAdviser = PerformanceAdviser.GetPerformanceAdviser();

            List<PerformanceAdviserRuleId> adviserIds =
            performanceAdviser.GetAllRuleIds().Where(x => x.Guid.Equals(paId)).ToList();

            if (adviserIds != null)
            {
                IList<FailureMessage> failureMessages = performanceAdviser.ExecuteRules(document, adviserIds);

                foreach (FailureMessage failureMessage in failureMessages)
                {
                    foreach (ElementId i in failureMessage.GetFailingElements())
                    {
                        yield return i;
                    }
                }
            }
        }


        /// <summary>
        /// Same steps and same result as GetUnusedFamilyTypes.
        /// </summary>
        public static IEnumerable<ElementId> PA(Document document)
        {
            string pa_id = "e8c63650-70b7-435a-9010-ec97660c1bda";

            Guid paId = new Guid(pa_id);

            PerformanceAdviser performanceAdviser = PerformanceAdviser.GetPerformanceAdviser();

            List<PerformanceAdviserRuleId> adviserIds =
            performanceAdviser.GetAllRuleIds().Where(x => x.Guid.Equals(paId)).ToList();

            if (adviserIds != null)
            {
                IList<FailureMessage> failureMessages = performanceAdviser.ExecuteRules(document, adviserIds);

                foreach (FailureMessage failureMessage in failureMessages)
                {
                    foreach (ElementId i in failureMessage.GetFailingElements())
                    {
                        yield return i;
                    }
                }
            }
        }
    }
}
