// Stands in for Revit's API (RevitAPI.dll): the application services; the host's events can be raised by a caller.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType
    {
        English_USA,
        German,
        Spanish,
        French
    }

    /// <summary>Keeps the handlers of the host's events by argument type, so that a caller can raise them.
    /// The events of the controlled application are those of its application, whose handlers get the application as sender.</summary>
    public abstract class EventSource
    {
        private readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();

        internal virtual EventSource Target => this;

        protected void Add<T>(EventHandler<T> handler)
        {
            Target.handlers.TryGetValue(typeof(T), out var current);
            Target.handlers[typeof(T)] = Delegate.Combine(current, handler);
        }

        protected void Remove<T>(EventHandler<T> handler)
        {
            Target.handlers.TryGetValue(typeof(T), out var current);
            Target.handlers[typeof(T)] = Delegate.Remove(current, handler);
        }

        /// <summary>Raises the event whose arguments are of type T, as the host would.</summary>
        public void Raise<T>(T args)
        {
            if (Target.handlers.TryGetValue(typeof(T), out var handler)) (handler as EventHandler<T>)?.Invoke(Target, args);
        }
    }

    public class Application : EventSource
    {
        public bool IsValidObject => true;
        public string VersionName { get; set; } = "Autodesk Revit";
        public string VersionNumber { get; set; } = string.Empty;
        public string VersionBuild { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string LoginUserId { get; set; } = string.Empty;
        public LanguageType Language { get; set; }
        public string SharedParametersFilename { get; set; } = string.Empty;
        public string RecordingJournalFilename { get; set; } = string.Empty;
        public bool IsPipingEnabled { get; set; } = true;
        public bool IsMechanicalEnabled { get; set; } = true;
        public bool IsElectricalEnabled { get; set; } = true;
        public DocumentSet Documents { get; } = new DocumentSet();

        private readonly Dictionary<string, DefinitionFile> sharedParameterFiles = new Dictionary<string, DefinitionFile>();

        /// <summary>The shared parameter file named by SharedParametersFilename; null when no file is set.</summary>
        public DefinitionFile OpenSharedParameterFile()
        {
            if (string.IsNullOrEmpty(SharedParametersFilename)) return null;
            if (!sharedParameterFiles.TryGetValue(SharedParametersFilename, out var file))
                sharedParameterFiles[SharedParametersFilename] = file = new DefinitionFile(SharedParametersFilename);
            return file;
        }

        /// <summary>The host writes a family file's part atom (its XML summary); the stand-in reads no family files, so it writes none.</summary>
        public void ExtractPartAtomFromFamilyFile(string familyFilePath, string xmlFilePath) { }

        public void WriteJournalComment(string comment, bool timeStamp) { }

        public event EventHandler<DocumentWorksharingEnabledEventArgs> DocumentWorksharingEnabled { add => Add(value); remove => Remove(value); }
        public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing { add => Add(value); remove => Remove(value); }
    }

    public class ControlledApplication : EventSource
    {
        private readonly Application application;

        public ControlledApplication(Application application) { this.application = application; }

        internal override EventSource Target => application;

        public string VersionName => application.VersionName;
        public string VersionNumber => application.VersionNumber;
        public string VersionBuild => application.VersionBuild;
        public LanguageType Language => application.Language;

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentOpeningEventArgs> DocumentOpening { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentCreatingEventArgs> DocumentCreating { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentSavedEventArgs> DocumentSaved { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentSavingAsEventArgs> DocumentSavingAs { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentSavedAsEventArgs> DocumentSavedAs { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentSynchronizedWithCentralEventArgs> DocumentSynchronizedWithCentral { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentReloadingLatestEventArgs> DocumentReloadingLatest { add => Add(value); remove => Remove(value); }
        public event EventHandler<DocumentReloadedLatestEventArgs> DocumentReloadedLatest { add => Add(value); remove => Remove(value); }
        public event EventHandler<FamilyLoadingIntoDocumentEventArgs> FamilyLoadingIntoDocument { add => Add(value); remove => Remove(value); }
        public event EventHandler<FamilyLoadedIntoDocumentEventArgs> FamilyLoadedIntoDocument { add => Add(value); remove => Remove(value); }
        public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing { add => Add(value); remove => Remove(value); }
        public event EventHandler<ElementTypeDuplicatedEventArgs> ElementTypeDuplicated { add => Add(value); remove => Remove(value); }
        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized { add => Add(value); remove => Remove(value); }
        public event EventHandler<WorksharedOperationProgressChangedEventArgs> WorksharedOperationProgressChanged { add => Add(value); remove => Remove(value); }
    }
}
