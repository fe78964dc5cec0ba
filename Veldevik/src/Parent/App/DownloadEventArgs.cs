/*
 * Holds a single flag, set at construction, reporting whether a file was saved.
 */
using Xamarin.Forms;

namespace Veldevik.Parent.App
{
    public class DownloadEventArgs
    {
        public bool FileSaved;

        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }
}
