// A small working stand-in for EasyStorage's SharedSaveDevice (the Xbox 360's storage device chooser): this machine has
// one save folder, picked at once by PromptForDevice. Files go to <save folder>/<container>/<file>, where the save
// folder is the one named by DRALATRA_SAVE_DIR, or else <LocalApplicationData>/DralaTra.
// The folder never goes away, so DeviceDisconnected and DeviceSelectorCanceled are never raised.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public class SharedSaveDevice : GameComponent, IAsyncSaveDevice
    {
        private string save_folder;

        public event EventHandler<EventArgs> DeviceSelected;
#pragma warning disable CS0067 // kept so the game's handlers attach; see the top of the file
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
#pragma warning restore CS0067
        public event SaveCompletedEventHandler SaveCompleted;

        public SharedSaveDevice()
            : base(null)
        {
        }

        public bool IsReady
        {
            get { return save_folder != null; }
        }

        public void PromptForDevice()
        {
            save_folder = Environment.GetEnvironmentVariable("DRALATRA_SAVE_DIR");
            if (string.IsNullOrEmpty(save_folder))
                save_folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DralaTra");
            if (DeviceSelected != null)
                DeviceSelected(this, EventArgs.Empty);
        }

        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(filePath(containerName, fileName));
        }

        public void Load(string containerName, string fileName, Action<Stream> loadAction)
        {
            using (Stream stream = File.OpenRead(filePath(containerName, fileName)))
            {
                loadAction(stream);
            }
        }

        public void SaveAsync(string containerName, string fileName, Action<Stream> saveAction)
        {
            Directory.CreateDirectory(Path.Combine(save_folder, containerName));
            using (Stream stream = File.Create(filePath(containerName, fileName)))
            {
                saveAction(stream);
            }
            if (SaveCompleted != null)
                SaveCompleted(this, new FileActionCompletedEventArgs());
        }

        public void Delete(string containerName, string fileName)
        {
            File.Delete(filePath(containerName, fileName));
        }

        private string filePath(string containerName, string fileName)
        {
            return Path.Combine(save_folder, containerName, fileName);
        }
    }
}
