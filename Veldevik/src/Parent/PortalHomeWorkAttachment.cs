/*
 * Plain data record for one homework attachment; HomeworkAttachmentList loads a list of these and
 * saves FileName with the Attachment bytes.
 */
using System;

namespace Veldevik.Parent
{
    public class PortalHomeWorkAttachment
    {
        public Guid ID { get; set; }
        public Guid HomeWorkID { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }
        public byte[] Attachment { get; set; }
        public string AttachmentBase64 { get; set; }
        public string Path { get; set; }
    }
}
