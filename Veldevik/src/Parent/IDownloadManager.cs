namespace Veldevik.Parent
{
    /// <summary>
    /// Saves files into the device's public Downloads folder; the platform head implements it.
    /// </summary>
    public interface IDownloadManager
    {
        void SaveFileToDisk(string fileName, byte[] data);
        void SavePictureToDisk(string name, byte[] data);
        void SaveVideoToDisk(string fileName, string url);
    }

    public interface IShareImage
    {
        void Share(string filename, byte[] imageData);
    }

    public interface UninstallApp
    {
        void Uninstallapp();
    }
}
