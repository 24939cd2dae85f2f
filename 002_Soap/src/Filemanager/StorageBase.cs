namespace Filemanager
{
    /// <summary>
    /// A named part of a compound (structured storage) file.
    /// </summary>
    public abstract class StorageBase
    {
        protected StorageBase(string fileName)
        {
            this.FileName = fileName;
        }

        public string FileName { get; set; }
    }
}
