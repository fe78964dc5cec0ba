/*
 * Holds one heading-and-message entry with optional start and end dates, shaped like
 * AnnouncementsModel.
 */
using System;
namespace Veldevik.Models
{
    public class FoodItemsModel
    {
        public Guid ID { get; set; }
        public Guid ExamID { get; set; }
        public string Heading { get; set; }
        public string Message { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }

    }
}
