namespace MelreNix.Model
{
    public enum MessageTargetType
    {
        Company,
        Project,
        ProjectGroup
    }
}
