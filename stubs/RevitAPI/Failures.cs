// Stands in for Revit's API (RevitAPI.dll): failure (warning) messages, their handling options and the performance adviser.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum FailureSeverity { Warning, Error }
    public enum FailureProcessingResult { Continue, ProceedWithRollBack }

    public class FailureDefinitionId
    {
        public FailureDefinitionId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
    }

    public class FailureMessage
    {
        private readonly ICollection<ElementId> failing, additional;

        public FailureMessage(FailureDefinitionId id, string description = null, ICollection<ElementId> failingElements = null, ICollection<ElementId> additionalElements = null)
        {
            DefinitionId = id;
            Description = description ?? string.Empty;
            failing = failingElements ?? new List<ElementId>();
            additional = additionalElements ?? new List<ElementId>();
        }

        internal FailureDefinitionId DefinitionId { get; }
        internal string Description { get; }

        public FailureDefinitionId GetFailureDefinitionId() => DefinitionId;
        public string GetDescriptionText() => Description;
        public ICollection<ElementId> GetFailingElements() => failing.ToList();
        public ICollection<ElementId> GetAdditionalElements() => additional.ToList();
        public bool HasResolutions() => false;
        public string GetDefaultResolutionCaption() => string.Empty;
    }

    public class FailureMessageAccessor
    {
        private readonly FailureMessage message;
        private readonly FailureSeverity severity;

        public FailureSeverity GetSeverity() => severity;
        public FailureDefinitionId GetFailureDefinitionId() => message.GetFailureDefinitionId();
        public string GetDescriptionText() => message.GetDescriptionText();
        public ICollection<ElementId> GetFailingElementIds() => message.GetFailingElements();
        public ICollection<ElementId> GetAdditionalElementIds() => message.GetAdditionalElements();
        public bool HasResolutions() => message.HasResolutions();
        public string GetDefaultResolutionCaption() => message.GetDefaultResolutionCaption();
    }

    public class FailuresAccessor
    {
        private readonly Document document;
        private readonly IList<FailureMessageAccessor> messages;

        public Document GetDocument() => document;
        public IList<FailureMessageAccessor> GetFailureMessages() => messages.ToList();
        public void DeleteWarning(FailureMessageAccessor failure) { if (failure.GetSeverity() == FailureSeverity.Warning) messages.Remove(failure); }
        public void DeleteAllWarnings() { foreach (var warning in messages.Where(m => m.GetSeverity() == FailureSeverity.Warning).ToList()) messages.Remove(warning); }
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor Preprocessor { get; private set; }
        internal bool ClearAfterRollback { get; private set; }

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { Preprocessor = preprocessor; return this; }
        public FailureHandlingOptions SetClearAfterRollback(bool clearAfterRollback) { ClearAfterRollback = clearAfterRollback; return this; }
    }

    public class PerformanceAdviserRuleId
    {
        public Guid Guid { get; }
    }

    /// <summary>Runs the host's model checks; the stand-in has no rules, so every run finds nothing.</summary>
    public class PerformanceAdviser
    {
        private static readonly PerformanceAdviser instance = new PerformanceAdviser();
        public static PerformanceAdviser GetPerformanceAdviser() => instance;
        public IList<PerformanceAdviserRuleId> GetAllRuleIds() => new List<PerformanceAdviserRuleId>();
        public IList<FailureMessage> ExecuteRules(Document document, IList<PerformanceAdviserRuleId> rules) => new List<FailureMessage>();
    }
}

namespace Autodesk.Revit.DB.Events
{
    public partial class FailuresProcessingEventArgs
    {
        private readonly FailuresAccessor accessor;
        public FailureProcessingResult ProcessingResult { get; private set; }
        public FailuresAccessor GetFailuresAccessor() => accessor;
        public void SetProcessingResult(FailureProcessingResult result) => ProcessingResult = result;
    }
}

namespace Autodesk.Revit.DB
{
    // Named by a using alias of the add-in's files; nothing of it is called.
    public class FailureDefinition { }
}
