/*
 * Keeps one shared TagManager that loads the project tags once and reuses them. It matches those
 * tags to shared parameters in a Revit document's project information, and saves a project's tag
 * values as lists of added and removed values. Loading runs through a cached task wrapped in a
 * Lazy, so InitializeLazyAllProjectTags must run before AllProjectTags or Reset is read. A reset
 * only drops a load that has finished. SaveProjectTagValuesAsync compares the incoming tags with
 * the session cache's project info, sends only the differences, and writes the server's answer
 * back into that cached info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;

using Soap.Mapping;
using Soap.Models;


namespace Soap.Tags
{
  public class TagManager: IDisposable
  {
    /// <summary>
    /// Created on the first read of Instance and kept from then on; nothing here sets it back to
    /// null.
    /// </summary>
    private static TagManager? _instance;
    /// <summary>
    /// Cached load that stays set until ResetLoadAllProjectTagsTask clears it, so every reader in
    /// between awaits the same request.
    /// </summary>
    private Task<List<Tag>?>? _loadAllProjectTagsTask;

    public static TagManager Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new TagManager();
        }
        return _instance;
      }
    }

    public Task<List<Tag>?>? LoadAllProjectTagsTask
    {
      get
      {
        // Starts the request on the first read only; later reads return the same task, whether or
        // not it has finished.
        if (_loadAllProjectTagsTask == null)
        {
          _loadAllProjectTagsTask = LoadAllProjectTagsAsync();
        }
        return _loadAllProjectTagsTask;
      }
    }

    /// <summary>
    /// Blocks the caller until the load finishes and returns its list, which may be null; throws if
    /// InitializeLazyAllProjectTags has not run yet.
    /// </summary>
    public List<Tag>? AllProjectTags => LazyAllProjectTags!.Value.Result;

    public void ResetLoadAllProjectTagsTask(bool forceReset = false) {
      // A load that is still running is kept unless forceReset is set, so callers already awaiting
      // it are not cut off; a finished load is dropped, so the next read starts a fresh request.
      if (forceReset || ((_loadAllProjectTagsTask?.IsCompleted).GetValueOrDefault())) {
        _loadAllProjectTagsTask = null;
      }
    }

    public Lazy<Task<List<Tag>?>>? LazyAllProjectTags;

    public void InitializeLazyAllProjectTags() {
      // The factory reads the property, so the Lazy hands out the cached task, or starts one if
      // none is cached.
      LazyAllProjectTags = new Lazy<Task<List<Tag>?>>(() => {
        return LoadAllProjectTagsTask!;
      });
    }

    public void ResetAndInitializeLazyAllProjectTags() {
      // The order matters: the task is dropped before the new Lazy is built, so its first Value
      // starts a new load. If the old load is still running, the new Lazy reuses that load.
      LazyAllProjectTags = null;
      ResetLoadAllProjectTagsTask();
      InitializeLazyAllProjectTags();
    }


        public async Task<List<Tag>?> LoadAllProjectTagsAsync()
        {
            // Requests tags of the project kind by sending the enum name "Project" as text; a null
            // reply is returned as null.
            var projectTags = await Mapping.MelreNixAppHelper.Instance.GetAllTagsAsync(TagType.Project.ToString()).ConfigureAwait(false);
            return projectTags?.ToList();
        }

        //Reads the shared project information parameters that match project tags and converts them to model objects
        public List<Tag>? GetProjectInformationTags(Autodesk.Revit.DB.Document document )
        {
      // Stays null when the document, its project information or its parameters are missing or
      // empty, so callers must tell null apart from an empty list.
      List<Tag>? result = null;
      if (document?.ProjectInformation?.Parameters?.Size > 0)
      {
        result = new List<Tag>();
        foreach (Autodesk.Revit.DB.Parameter parameter in document.ProjectInformation.Parameters)
        {
          if (parameter.IsShared)
          {
            var sharedParameterGuid = parameter.GUID.ToString();
            // Matching uses the GUID string with ordinal comparison. Parameters that are not
            // shared, or whose GUID matches no project tag, are skipped. Reading AllProjectTags
            // here waits for the load to finish.
            var matchedProjectTag = AllProjectTags?.FirstOrDefault(x => string.Equals(x.SharedParameterGuid, sharedParameterGuid));
            if (matchedProjectTag != null)
            {
              var tag = new Tag
              {
                Name = parameter.Definition.Name,
                SharedParameterGuid = sharedParameterGuid,
                TagGuid = matchedProjectTag.TagGuid
              };
              // A blank value gives a tag with no TagValues. Otherwise the single value is
              // trimmed, so "  Phase 2 " becomes "Phase 2".
              var tagValueString = Utils.RevitUtils.GetElementParameterValue(parameter)?.ToString();
              if (!string.IsNullOrWhiteSpace(tagValueString))
              {
                tag.TagValues = new List<TagValue>();
                var tagValue = new TagValue { Value = tagValueString.Trim() };
                tag.TagValues.Add(tagValue);
              }

              result.Add(tag);
            }

          }
        }
      }
      return result;
    }


    public async Task SaveProjectTagValuesAsync(string projectGuid, List<Tag>? tags)
    {
      // Any exception thrown in here is caught and dropped, so the returned task completes
      // normally and callers get no sign of failure.
      try
      {
        // A blank projectGuid makes the whole call do nothing.
        if (!string.IsNullOrWhiteSpace(projectGuid))
        {
          var requestOptions = new RequestOptionsSaveTagValues { ProjectGuid = projectGuid };
          //get updated project info (tags)
          var currentProjectInfo = await SessionCaching.SessionLightCache.Instance.GetProjectInfoAsync(projectGuid, false, nameof(SaveProjectTagValuesAsync)).ConfigureAwait(false);
          // Without cached project info there is nothing to compare against, so nothing is saved.
          if (currentProjectInfo != null)
          {
            //find added tags
            if (tags?.Any() == true)
            {
              if (currentProjectInfo.Tags is null)//all tags are new
              {
                // The whole incoming list is sent as added; RemovedTagValues stays unset in this
                // case.
                requestOptions.AddedTagValues = tags;
              }
              else//some Tags are new. Find them
              {
                requestOptions.AddedTagValues = new List<Tag>();
                requestOptions.RemovedTagValues = new List<Tag>();
                foreach (var tag in tags)
                {
                  // Incoming tags are matched to current ones by TagGuid. Only the incoming tags
                  // are walked, so a current tag that is absent from tags produces no removal in
                  // this branch.
                  var existingTag = currentProjectInfo.Tags.FirstOrDefault(x => string.Equals(x.TagGuid, tag.TagGuid));
                  if (existingTag != null)//the tag (sp) already exist in the project tags list. probably deleted or added values
                  {
                    //find added values
                    if (tag.TagValues != null)//some values defined 
                    {
                      var newTag = new Tag
                      {
                        CompanyGuid = tag.CompanyGuid,
                        Name = tag.Name,
                        SharedParameterGuid = tag.SharedParameterGuid,
                        TagGuid = tag.TagGuid,
                        TagValues = new List<TagValue>(),
                      };
                      foreach (var tagValue in tag.TagValues)
                      {
                        // Values are compared case-sensitively. For current values [A, B] and
                        // incoming values [B, C], only C is added.
                        if (!existingTag.Values.Any(x => string.Equals(x, tagValue.Value)))//this value is new
                        {
                          newTag.TagValues.Add(tagValue);
                        }
                      }

                      if (newTag.TagValues.Any())
                      {
                        requestOptions.AddedTagValues.Add(newTag);
                      }
                    }

                    //find removed values
                    var removedValues = existingTag.Values.Where(x => tag.TagValues == null || !tag.TagValues.Any(y => string.Equals(y.Value, x))).ToList();
                    // In the same example, A is reported as removed. If the incoming tag has no
                    // TagValues, every current value is removed.
                    if (removedValues?.Any() == true)
                    {
                      var removedTag = new Tag
                      {
                        CompanyGuid = tag.CompanyGuid,
                        Name = tag.Name,
                        SharedParameterGuid = tag.SharedParameterGuid,
                        TagGuid = tag.TagGuid,
                        TagValues = new List<TagValue>(),
                      };
                      foreach (var removedValue in removedValues)
                      {
                        removedTag.TagValues.Add(new TagValue { Value = removedValue });
                      }
                      requestOptions.RemovedTagValues.Add(removedTag);
                    }
                  }
                  else
                  {
                    // A tag the project does not have yet is sent whole, with all of its values.
                    requestOptions.AddedTagValues.Add(tag);
                  }
                }
              }
            }
            else
            {
              //tags are all removed
              if (currentProjectInfo?.Tags?.Any() == true)
              {
                requestOptions.RemovedTagValues = new List<Tag>();
                foreach (var tag in currentProjectInfo.Tags)
                {
                  // A null or empty tags list means clearing: each current tag is listed with all
                  // of its values, identified by TagGuid only.
                  var removedTag = new Tag();
                  removedTag.TagGuid = tag.TagGuid;
                  removedTag.TagValues = new List<TagValue>();
                  if (tag.Values != null)
                  {
                    foreach (var tagValue in tag.Values)
                    {
                      removedTag.TagValues.Add(new TagValue { Value = tagValue });
                    }
                  }
                  requestOptions.RemovedTagValues.Add(removedTag);
                }
              }
            }

            // The server is called only when there is at least one addition or removal.
            if ((requestOptions?.AddedTagValues?.Any()).GetValueOrDefault() ||
              (requestOptions?.RemovedTagValues?.Any()).GetValueOrDefault())
            {
                var tagsAndProjectTags = await Mapping.MelreNixAppHelper.Instance.SaveTagValuesAsync(requestOptions).ConfigureAwait(false);
                if (tagsAndProjectTags != null)
                {
                   if(tagsAndProjectTags.ProjectsTags != null &&
                        tagsAndProjectTags.ProjectsTags.Any())
                {
                  // Of the returned project tag lists, only the one for this projectGuid is used.
                  // It replaces the cached info's tags, so later reads see the saved state.
                  var projectTags = tagsAndProjectTags.ProjectsTags.FirstOrDefault(x => string.Equals(x.ProjectGuid, projectGuid));
                  if (projectTags != null)
                  {
                    currentProjectInfo.Tags = projectTags.Tags;
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception)
      {
      }
    }

    public void Reset()
    {
      // Reads AllProjectTags, so it waits for the load and needs the Lazy to be set. It empties
      // the loaded list in place, which leaves the cached task holding that now empty list.
      AllProjectTags.Clear();
    }

    #region IDisposable Support

    /// <summary>
    /// Makes Dispose(bool) act only once, so Reset runs at most one time.
    /// </summary>
    private bool disposedValue; // To detect redundant calls

    protected virtual void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        if (disposing)
        {
          Reset();
        }
        disposedValue = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion
  }
}
