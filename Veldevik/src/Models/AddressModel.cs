/*
 * Carries one student address as display text, with Guid keys for direction, street type, country,
 * state and district, plus flags for which uses it serves.
 */
using System;

namespace Veldevik.Models
{
   public class AddressModel
    {
        public string HouseNumber { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public Guid StudentPersonalID { get; set; }
        public Guid DirectionID { get; set; }
        public Guid StreetTypeID { get; set; }
        public Guid CountryID { get; set; }
        public Guid StateID { get; set; }
        public Guid DistrictID { get; set; }
        public string Direction { get; set; }
        public string ApartmentNumber { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Addres { get; set; }
        public string POBox { get; set; }
        public string Mandal { get; set; }
        public string StreetType { get; set; }
        /// <summary>
        /// IsHome, IsBilling and IsMailing are separate flags, so one address can be marked for
        /// several uses at once.
        /// </summary>
        public bool IsHome { get; set; }
        public bool IsBilling { get; set; }
        public bool IsMailing { get; set; }
        public bool IsFaxPublish { get; set; }
        public bool IsPhonePublsih { get; set; }
    }
}
