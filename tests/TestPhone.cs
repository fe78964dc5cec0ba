using System;
using System.IO;
using AndroidDevice;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Veldevik.Tests
{
    /// <summary>A phone with a fresh storage folder, running the app; Do types one command on its screen.</summary>
    public sealed class TestPhone : IDisposable
    {
        public readonly StringWriter Output = new StringWriter();
        public readonly Phone Phone;
        public readonly string Storage = Path.Combine(Path.GetTempPath(), "veldevik-phone-" + Guid.NewGuid().ToString("N"));

        public TestPhone(string storage = null)
        {
            Storage = storage ?? Storage;
            Phone = Phone.Start(Storage, Output);
        }

        public string Screen => Phone.Screen.Text;

        public string Do(string command) => Phone.Screen.Do(command);

        public void Dispose() { }
    }
}
