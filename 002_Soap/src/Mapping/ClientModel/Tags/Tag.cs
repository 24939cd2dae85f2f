/*
 * Declares serializable Tag and TagValue classes, neither of which has any members.
 */
using System;



namespace Soap.Mapping.ClientModel.Tags
{
  [Serializable]
  public class Tag
  {
  }
  #region TagValue

  [Serializable]
  public class TagValue
  {
  }
  #endregion
}
