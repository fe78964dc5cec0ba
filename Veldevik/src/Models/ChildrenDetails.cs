/*
 * Holds what is shown about one child: identity, school placement, parents, health, pocket money,
 * attendance counts, address and transport. Most values arrive as display strings, IDs are Guids,
 * and the photo is kept both as raw bytes and as a Xamarin.Forms ImageSource. No field is derived
 * from another, so callers fill each one they show.
 */
using System;
using Xamarin.Forms;

namespace Veldevik.Models
{
    public class ChildrenDetails
    {
        #region ForDashBoard
        public string StudentName { get; set; }
        public string SchoolName { get; set; }
        public string GradeSection { get; set; }
        public string EnrollmentNumber { get; set; }
        public string BloodGroup { get; set; }
        public string TodayAttendace { get; set; }
        public string TodayAttendanceStatus { get; set; }
        /// <summary>
        /// Xamarin.Forms Color stored per child, so each list row can carry its own color.
        /// </summary>
        public Color ListColor { get; set; }
        public Guid GenderID { get; set; }
        public Guid GradeLevelID { get; set; }
        public string Gender { get; set; }
        public Guid StudentID { get; set; }
        public Guid SchoolID { get; set; }
        public Guid SchoolYearID { get; set; }
        public string StudentNumber { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string FatherEmail { get; set; }
        public string MotherEmail { get; set; }
        /// <summary>
        /// DOBString holds a non-nullable DateTime and DOB below holds a nullable one; they are
        /// separate properties that nothing here keeps equal.
        /// </summary>
        public DateTime DOBString { get; set; }
        public string EmergencyContact { get; set; }
        public string FatherName { get; set; }
        public string MotherName { get; set; }
        public string FatherMobile { get; set; }
        public string MotherMobile { get; set; }
        public string PrimarySchool { get; set; }
        public string Enrollment { get; set; }
        public string Admittance { get; set; }
        public Guid IdentificationTypeID { get; set; }
        public string IdentificationType { get; set; }
        public string IdentificationNumber { get; set; }
        public string Weight { get; set; }
        /// <summary>
        /// Height is split into feet and inches strings, which the class neither combines nor
        /// checks.
        /// </summary>
        public string HeightInFeet { get; set; }
        public string HeightInInches { get; set; }
        public string LeftEyeVision { get; set; }
        public string RightEyeVision { get; set; }
        public string PhysicianName { get; set; }
        public string PhysicianPhone { get; set; }
        public string PolicyProvider { get; set; }
        public string PolicyNumber { get; set; }
        /// <summary>
        /// Total, remaining and deducted pocket money are independent strings, so no sum is checked
        /// here.
        /// </summary>
        public string TotalPocketMoney { get; set; }
        public string RemainPocketMoney { get; set; }
        public string DeductedPocketMoney { get; set; }
        /// <summary>
        /// Working, present, absent and not-marked day counts are strings, and no rule here makes
        /// present plus absent plus not-marked equal working days.
        /// </summary>
        public string WorkingDays { get; set; }
        public string PresentDays { get; set; }
        public string AbsentDays { get; set; }
        public string AttendanceNotMarkedDays { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string ZipCode { get; set; }
        public string TransportStatus { get; set; }
        public DateTime? DOB { get; set; }
        public DateTime? EntryDate { get; set; }
        #endregion
        public string GradeLevel { get; set; }
        public string Section { get; set; }
        public string GRNumber { get; set; }
        /// <summary>
        /// Picture holds raw image bytes and ChildImage holds a ready ImageSource; setting one does
        /// not update the other.
        /// </summary>
        public byte[] Picture { get; set; }
        public bool IsTransportAssigned { get; set; }
        public int HomeWorkCount { get; set; }
        public int AssignedBooksCount { get; set; }
        public ImageSource ChildImage { get; set; }
    }
}
