/*
 * Builds shared-parameter descriptors (name, GUID, short GUID, a SharedParameterInfo and origin
 * flags) from a Revit Definition, from a mapping-config PropertyIdentifier, or from a
 * SharedParameterElement. The element overload calls the definition overload and then replaces its
 * SharedParameterInfo with one built from the element. The definition and element overloads return
 * null when no SharedParameterInfo can be built, while the PropertyIdentifier overload always
 * returns an instance.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.Utils;

namespace Soap.NewDocLoader.Entity;

public class SharedParameterElementInfo
{
  public string Name {get; set; }
  public string Guid { get; set; }
  public string ShortGuid { get; set; }

  /// <summary>
  /// Gives directly constructed instances a non-null SharedParameterInfo; each factory overwrites
  /// it.
  /// </summary>
  public SharedParameterElementInfo()
  {
    SharedParameterInfo = new SharedParameterInfo();
  }
  public Models.SharedParameterInfo SharedParameterInfo {get;set;}

  public int UnitType { get; set; }

  public bool IsFromInternalDefinition { get; set; }
  public bool IsFromMappingConfig { get; set; }

  /// <summary>
  /// Returns null when Models.SharedParameterInfo.Create gives null or when the definition is
  /// neither external nor internal. Only an ExternalDefinition carries a GUID, so for an
  /// InternalDefinition, Guid and ShortGuid stay null.
  /// </summary>
  public static SharedParameterElementInfo Create(int workspageId, Definition definition, List<DefinitionGroup> groupList)
  {
    var sharedParameterElementInfo = new SharedParameterElementInfo();
    sharedParameterElementInfo.Name = definition.Name;
    sharedParameterElementInfo.SharedParameterInfo = Models.SharedParameterInfo.Create(workspageId, null, definition, groupList);
    if (sharedParameterElementInfo.SharedParameterInfo != null)
    {
      if (definition as ExternalDefinition is {} e)
      {
        sharedParameterElementInfo.IsFromInternalDefinition = false;
        sharedParameterElementInfo.Guid = e.GUID.ToString() ;
        sharedParameterElementInfo.ShortGuid = RevitUtils.SharedParams.GetShortGuid(sharedParameterElementInfo.Guid);
        // Copies the GUID string into the nested info so that both objects report the same value.
        sharedParameterElementInfo.SharedParameterInfo.GuidValue = sharedParameterElementInfo.Guid;
        return sharedParameterElementInfo;
      }
      
      if (definition is InternalDefinition i)
      {
        sharedParameterElementInfo.IsFromInternalDefinition = true;
        return sharedParameterElementInfo;
      }
    }
    
    return null;
  }
  //Used when creating new parameter based on MappingConfig values
  public static SharedParameterElementInfo Create(Models.PropertyIdentifier pi)
  {
    var sparameter = new SharedParameterElementInfo();
    sparameter.Name = pi.ItemName;
    var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
    sparameter.SharedParameterInfo = pi.SharedParameterInfo;
    // Without a SharedParameterInfo on the identifier, the result carries only Name, with both
    // flags false and no GUID.
    if (sparameter.SharedParameterInfo != null)
    {
      // GetValueOrDefault gives 0 when the session reports no workspace id.
      sparameter.SharedParameterInfo.WorkspaceId = workspaceInfo.WorkspaceId.GetValueOrDefault();
      sparameter.SharedParameterInfo.ParameterTypeForgeTypeId = pi.ItemForgeTypeId;
      sparameter.SharedParameterInfo.ParameterTypeCaption = RevitUtils.GetLabelForParameterType(pi.ItemForgeTypeIdObject);
      sparameter.IsFromInternalDefinition = false;
      sparameter.IsFromMappingConfig = true;
      sparameter.Guid = pi.GuidValue ;
      sparameter.ShortGuid = RevitUtils.SharedParams.GetShortGuid(sparameter.Guid);
    }

    return sparameter;
  }
  
  public static SharedParameterElementInfo Create(int workspaceId, SharedParameterElement sharedParameterElement)
  {
    // Passes a null group list; a null result here means the definition could not be described,
    // and that null is returned.
    var sparameter = Create(workspaceId, sharedParameterElement.GetDefinition(), null);
    if (sparameter != null)
    {
      // Replaces the info built from the definition with one built from the element; its GUID and
      // workspace id are then taken from the element and the argument, and Guid is set here even
      // when the definition was internal.
      sparameter.SharedParameterInfo = Models.SharedParameterInfo.Create(sharedParameterElement);

      if (sparameter.SharedParameterInfo != null)
      {
        sparameter.Guid = sharedParameterElement.GuidValue.ToString();
        sparameter.ShortGuid = RevitUtils.SharedParams.GetShortGuid(sparameter.Guid);
        sparameter.SharedParameterInfo.GuidValue = sparameter.Guid;
        sparameter.SharedParameterInfo.WorkspaceId = workspaceId;
        return sparameter;
      }
    }
    
    return null;
  }
}
