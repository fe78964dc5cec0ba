/*
 * Plain settable data record describing a gallery: a Guid ID, a title string, two nullable dates,
 * three boolean flags and a path string.
 */
using System;

namespace Veldevik.Parent
{
    public class PortalGallery
    {
        public Guid ID { get; set; }
        public string AlbumTile { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool IsImageGallery { get; set; }
        public bool IsVideoGallery { get; set; }
        public bool IsGradeLevelDependent { get; set; }
        public string GalleryPath { get; set; }
    }
}
