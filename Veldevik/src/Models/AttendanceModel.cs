/*
 * Holds one day's attendance code and comment; the date may be null.
 */
using System;

namespace Veldevik.Models
{
   internal class AttendanceModel
    {
        public string Code { get; set; }
        public string Comments { get; set; }
        public DateTime? Date { get; set; }
    }
}
