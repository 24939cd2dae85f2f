namespace MelreNix.Model
{
    /// <summary>
    /// A project feed entry is one project or a project group (FeedType 1).
    /// </summary>
    public enum ProjectFeedType
    {
        Project,
        ProjectGroup,
        Individual = Project,
        IndividualProject = Project
    }
}
