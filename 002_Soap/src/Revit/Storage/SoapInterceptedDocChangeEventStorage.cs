/*
 * Collects element ids and related details gathered from document change events: lists of added,
 * modified, deleted and import-in-families ids, plus transaction names, a changeset, an undo
 * operation and an optional interaction mode. The constructor creates four of the lists, and the
 * append methods add to them.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Soap.Models;
using MelreNix.Model;

namespace Soap.Revit.Storage
{
  public class SoapInterceptedDocChangeEventStorage
  {
    public List<ElementId> AddedElements
    {
      get;
      set;
    }

    public List<ElementId> ModifiedElements
    {
      get;
      set;
    }

    public List<ElementId> DeletedElements
    {
      get;
      set;
    }


    /// <summary>
    /// The constructor does not create this list, so it stays null until
    /// AppendImportInFamiliesElements gets non-null input, and readers must allow for null.
    /// </summary>
    public List<ElementId> ImportInFamiliesElements
    {
      get;
      set;
    }

    public List<string> TransactionNames
    {
      get;
      set;
    }
    
    public ChangesetV2 EventChangeset
    {
      get;
      set;
    }
    
    public UndoOperation RevitOperation
    {
      get;
      set;
    }

    public GuardianExtendedInteractionMode? ExtendedInteractionMode
    {
      get;
      set;
    }

    public SoapInterceptedDocChangeEventStorage()
    {
      AddedElements = new List<ElementId>();
      ModifiedElements = new List<ElementId>();
      DeletedElements = new List<ElementId>();
      TransactionNames = new List<string>();
    }

    /// <summary>
    /// Null input is ignored, and ids are appended without removing duplicates, so an id reported
    /// twice appears twice.
    /// </summary>
    public void AppendAddedElements(IEnumerable<ElementId> addedElements)
    {
      if (addedElements != null)
      {
        AddedElements.AddRange(addedElements.ToList());
      }
    }

    public void AppendModifiedElements(IEnumerable<ElementId> modifiedElements)
    {
      if (modifiedElements != null)
      {
        ModifiedElements.AddRange(modifiedElements);
      }
    }

    public void AppendDeletedElements(IEnumerable<ElementId>? deletedElements)
    {
      if (deletedElements != null)
      {
        DeletedElements.AddRange(deletedElements);
      }
    }

    public void AppendImportInFamiliesElements(IEnumerable<ElementId>? elementIds)
    {
      if (elementIds != null)
      {
        // The list is created here on first use because the constructor leaves it null.
        ImportInFamiliesElements ??= new List<ElementId>();
        ImportInFamiliesElements.AddRange(elementIds.ToList());
      }
    }

  }


}
