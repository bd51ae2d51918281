// A small working stand-in for EasyStorage's IAsyncSaveDevice (a storage device of the Xbox 360): only the members DralaTra calls.
using System;
using System.IO;

namespace EasyStorage
{
    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }

        bool FileExists(string containerName, string fileName);
        void Load(string containerName, string fileName, Action<Stream> loadAction);
        void SaveAsync(string containerName, string fileName, Action<Stream> saveAction);
        void Delete(string containerName, string fileName);
    }
}
