// Stand-in for EasyStorage, the third-party XNA save-device library that Splash and Global use.
// No registry serves it. On a PC there is one place to save and no device to choose: files live
// under the user's local application data folder, one folder per container.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public enum Language
    {
        English,
        Spanish
    }

    public enum SaveDeviceEventResponse
    {
        Nothing,
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public static class EasyStorageSettings
    {
        public static Language[] SupportedLanguages { get; private set; }

        public static void SetSupportedLanguages(params Language[] languages)
        {
            SupportedLanguages = languages;
        }
    }

    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }
        bool FileExists(string containerName, string fileName);
        void Load(string containerName, string fileName, Action<Stream> loadAction);
        void SaveAsync(string containerName, string fileName, Action<Stream> saveAction);
    }

    /// <summary>
    /// The save device shared by every player. It is a game component so the game can keep it
    /// with its others; PromptForDevice makes it ready at once, as there is nothing to choose.
    /// </summary>
    public class SharedSaveDevice : IGameComponent, IAsyncSaveDevice
    {
        // Raised by a device that can be cancelled or removed; this one never is.
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

        public bool IsReady { get; private set; }

        public void Initialize()
        {
        }

        public void PromptForDevice()
        {
            IsReady = true;
        }

        static string GetPath(string containerName, string fileName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), containerName, fileName);
        }

        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(GetPath(containerName, fileName));
        }

        public void Load(string containerName, string fileName, Action<Stream> loadAction)
        {
            using (FileStream stream = File.OpenRead(GetPath(containerName, fileName)))
            {
                loadAction(stream);
            }
        }

        /// <summary>
        /// Writes at once, so the save has finished when this returns.
        /// </summary>
        public void SaveAsync(string containerName, string fileName, Action<Stream> saveAction)
        {
            string strPath = GetPath(containerName, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            using (FileStream stream = File.Create(strPath))
            {
                saveAction(stream);
            }
        }
    }
}
