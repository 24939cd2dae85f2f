/*
 * Holds a serializable record of a projects view's height and width, plus saved layout settings
 * for its projects tree list and its templates tree list.
 */
using System;

using Soap.CustomControls.TreeListView;



namespace Soap.CompanySettings.ProjectsFeed
{
  [Serializable]
  public class ProjectsViewSettings
  {
    public double Height { get; set; }
    public double Width { get; set; }
    public ExtendedTreeListViewSettings ProjectsExtendedTreeListViewSettings { get; set; }
    public ExtendedTreeListViewSettings TemplatesExtendedTreeListViewSettings { get; set; }
  }
}
