// A small working stand-in for EasyStorage's event types (SaveDeviceEventArgs, SaveDeviceEventResponse,
// FileActionCompletedEventArgs, SaveCompletedEventHandler): only the members DralaTra uses.
using System;

namespace EasyStorage
{
    public enum SaveDeviceEventResponse { Nothing, Force }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public class FileActionCompletedEventArgs : EventArgs
    {
    }

    public delegate void SaveCompletedEventHandler(object sender, FileActionCompletedEventArgs args);
}
