/*
 * Holds one attachment's type, file name, ID, name and raw byte content, all kept in memory.
 */
using System;

namespace Veldevik.Models
{
    public class PortalAttachments
    {
        public EAttachmentType AttachmentType { get; set; }
        public string FileName { get; set; }
        public Guid ID { get; set; }
        public string Name { get; set; }
        public byte[] Attachment { get; set; }
    }

}
