using System;

namespace Veldevik.Parent
{
    /// <summary>
    /// One item of an album; Counter is its 0-based place in the album.
    /// </summary>
    public class PortalGalleryList
    {
        public Guid ID { get; set; }
        public byte[] Image { get; set; }
        public string Thumb { get; set; }
        public string Path { get; set; }
        public int Counter { get; set; }
    }
}
