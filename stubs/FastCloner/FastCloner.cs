// Stand-in for the FastCloner library's public entry point (FastCloner.FastCloner), which no
// registry serves here. Only the member the add-in calls: DeepClone.
namespace FastCloner
{
    public static class FastCloner
    {
        /// <summary>
        /// Returns a deep copy of obj: every reachable object is copied once, so shared references
        /// and cycles keep their shape in the copy. Null gives null.
        /// </summary>
        public static T DeepClone<T>(T obj) => Code.DeepCopier.Copy(obj);
    }
}
