/*
 * Abstract storage entry that pairs a file name, passed to the base constructor and also set here,
 * with a package StorageInfo.
 */
using System.IO.Packaging;

namespace Filemanager
{
    public abstract class StorageStreamBase : StorageBase
    {
        public StorageStreamBase(string fileName, StorageInfo storage) : base(fileName)
        {
            this.FileName = fileName;
            this.Storage = storage;
        }

        public StorageInfo Storage { get; set; }
    }
}
