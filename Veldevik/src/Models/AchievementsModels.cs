/*
 * Holds one achievement entry: its title, date, text and a grade order number.
 */
using System;

namespace Veldevik.Models
{
    public class AchievementsModels
    {
        public string AchievementTitle { get; set; }
        public DateTime Date { get; set; }
        public string Achievements { get; set; }
        public int GradeOrder { get; set; }
    }
}
