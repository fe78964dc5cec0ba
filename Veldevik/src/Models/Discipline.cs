/*
 * Records one discipline incident with its date, description, location and reporter.
 */
using System;

namespace Veldevik.Models
{
    internal class Discipline
    {
        public DateTime Date { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public string Reporter { get; set; }
       
    }
}
