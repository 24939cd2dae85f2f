using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Utils
{
    /// <summary>
    /// Name/value pairs logged with an exception (see <see cref="DiagnosticLogging.LogException(System.Exception, PropertyContainer)"/>).
    /// </summary>
    public class PropertyContainer
    {
        private readonly List<KeyValuePair<string, string>> properties = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Takes names and values in turn; a name without a value gets an empty one.
        /// </summary>
        public static PropertyContainer Create(params object[] namesAndValues)
        {
            var container = new PropertyContainer();
            if (namesAndValues != null)
            {
                for (int i = 0; i < namesAndValues.Length; i += 2)
                {
                    container.Add(namesAndValues[i]?.ToString(), i + 1 < namesAndValues.Length ? namesAndValues[i + 1]?.ToString() : null);
                }
            }

            return container;
        }

        public PropertyContainer Add(string name, string value)
        {
            properties.Add(new KeyValuePair<string, string>(name, value));
            return this;
        }

        /// <summary>
        /// Adds what identifies the document: title, path and kind.
        /// </summary>
        public PropertyContainer CollectDocumentProperties(Document document)
        {
            if (document == null || !document.IsValidObject)
            {
                return Add("document", "null");
            }

            return Add("document.Title", document.Title)
                .Add("document.PathName", document.PathName)
                .Add("document.IsFamilyDocument", document.IsFamilyDocument.ToString())
                .Add("document.IsWorkshared", document.IsWorkshared.ToString());
        }

        /// <summary>
        /// Marks the entry for the developers' attention under the given alert name.
        /// </summary>
        public PropertyContainer SetDevAlert(string alertName)
        {
            return Add("DevAlert", alertName);
        }

        public override string ToString()
        {
            return string.Join("; ", properties.Select(x => $"{x.Key}: {x.Value}"));
        }
    }
}
