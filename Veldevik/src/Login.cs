using System;
using System.Collections.Generic;
namespace Veldevik
{
    /// <summary>
    /// Credentials sent at sign-in; DeviceToken rides along with them.
    /// </summary>
    public class Login
    {
        
        public string OrgCode { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string DeviceToken { get; set; }
    }
    /// <summary>
    /// Shared state for the signed-in session, holding identity, the selected student and year,
    /// feature switches and the record ids picked on one screen and read on the next.
    /// </summary>
    public class LoginSessionDetails
    {
        /// <summary>
        /// SchoolId of logged session
        /// </summary>
        public Guid SchoolID { get; set; }
        /// <summary>
        /// ParentId of Logged in parent
        /// </summary>
        public Guid ParentId { get; set; }
        /// <summary>
        /// Logged In Staff/Parent ID(Login User)
        /// </summary>
        public Guid ContactID { get; set; }
        /// <summary>
        /// Selected Student ID
        /// </summary>
        public Guid ActiveStudentId { get; set; }
        /// <summary>
        /// Selected SchoolYear Id
        /// </summary>
        public Guid YearID { get; set; }
        /// <summary>
        /// Logged In Employee Id
        /// </summary>
        public Guid EmployeeID { get; set; }
        /// <summary>
        /// Transaction ID (Incase if any transaction has done)
        /// </summary>
        public Guid TransactionID { get; set; }
        /// <summary>
        /// Selected School Year ID
        /// </summary>
        public Guid SchoolYearID { get; set; }
        /// <summary>
        /// Selected Student GradeLevel ID
        /// </summary>
        public Guid GradeLevelID { get; set; }
        /// <summary>
        /// ID of selected Month
        /// </summary>
        public Guid StudentCalendarID { get; set; }
        /// <summary>
        /// Identificatipn Type of logged in user
        /// </summary>
        public string IdentificationType { get; set; }
        /// <summary>
        /// Identification Number of logged in user
        /// </summary>
        public string IdentificationNumber { get; set; }
        /// <summary>
        /// Login Name of Logged in user
        /// </summary>
        public string LoginName { get; set; }
        /// <summary>
        /// UserType (Parent/Employee)
        /// </summary>
        public string UserType { get; set; }
        /// <summary>
        /// Id type (ID number/RollNumber)
        /// </summary>
        public KeyType ReturnKeyType { get; set; }
        /// <summary>
        /// Selected Year start date
        /// </summary>
        public string YearStartDate { get; set; }
        /// <summary>
        /// Selected Year end date
        /// </summary>
        public string YearEndDate { get; set; }
        /// <summary>
        /// Selected Year last Email
        /// </summary>
        public string MarkingPeriodEmail { get; set; }
        /// <summary>
        /// Logged in user name
        /// </summary>
        public string LoginUserName { get; set; }
        /// <summary>
        /// Logged In (Parent/staff) School Name
        /// </summary>
        public string SchoolName { get; set; }
        /// <summary>
        /// Schoool address of logged in session
        /// </summary>
        public string SchoolAddress { get; set; }
        /// <summary>
        /// School code of logged in session
        /// </summary>
        public string SchoolCode { get; set; }
        /// <summary>
        /// Organization code of logged in session
        /// </summary>
        public string OrganizationCode { get; set; }
        /// <summary>
        /// Organization Code of logged in session
        /// </summary>
        public string OrgCode { get; set; }
        /// <summary>
        /// Database name of Logged in session
        /// </summary>
        public string DbName { get; set; }
        /// <summary>
        ///Boolean value to know Student Gets pocketmoney
        /// </summary>
        public string PocketMoneyTab { get; set; }
        /// <summary>
        ///Gender Of selected Student
        /// </summary>
        public string Gender { get; set; }
        /// <summary>
        ///string value to know Selected year
        /// </summary>
        public string Year { get; set; }
        /// <summary>
        ///int value to know Age of selected Student
        /// </summary>
        public int Age { get; set; }
        /// <summary>
        ///Mobile number of Logged In user
        /// </summary>
        public string LoginUserMobileNumber { get; set; }
        /// <summary>
        /// Email if Logged In User
        /// </summary>
        public string LoginUserEmail { get; set; }
        /// <summary>
        /// Attendance Month of selected year
        /// </summary>
        public int AttendanceMonth { get; set; }
        /// <summary>
        /// Attendance Year Of Selected year
        /// </summary>
        public int AttendanceYear { get; set; }
        /// <summary>
        /// Logged In session user profile Image
        /// </summary>
        public byte[] Picture { get; set; }
        /// <summary>
        /// Bool value to know whether OnlinePayment is Enabled or Not.
        /// </summary>
        public bool IswithPaymentGateway { get; set; }
        /// <summary>
        /// bool value to know whether MobilePayment is Enabled or not
        /// </summary>
        public bool IswithMobilePaymentGateway { get; set; }
        /// <summary>
        /// boolean value to know user is management or not
        /// </summary>
        public bool isManagement { get; set; }
        /// <summary>
        /// boolean value to know whether attempt status to be set or not
        /// </summary>
        public bool IsAttemptStatus { get; set; }
        /// <summary>
        /// Boolean value to know Year in school have CCE grading scale or not
        /// </summary>
        public bool isCceWithGradingScale { get; set; }
        /// <summary>
        /// Boolean value to know Gallery path exist or not
        /// </summary>
        public bool IsHaveGalleryPath { get; set; }
        /// <summary>
        /// To navigate the selected Tab of Logged In session
        /// </summary>
        public ActiveTab SelectedTab { get; set; }
        /// <summary>
        /// Guid Id for selected Invoice
        /// </summary>
        public Guid InvoiceID { get; set; }
        /// <summary>
        /// Guid Id for selected Home Work
        /// </summary>
        public Guid HomeWorkID { get; set; }
        /// <summary>
        /// Guid Id for Selected Announcement
        /// </summary>
        public Guid AnnousementID { get; set; }
        /// <summary>
        /// Guid id for Selected DiaryID
        /// </summary>
        public Guid DiaryID { get; set; }
        /// <summary>
        /// Guid ID for Selected Gallery
        /// </summary>
        public Guid GalleryID { get; set; }
        /// <summary>
        /// Boolean value for whether Image Gallery is Enabled or not
        /// </summary>
        public bool IsImageGallery { get; set; }
        /// <summary>
        /// Boolean value for whether Video Gallery is Enabled or not
        /// </summary>
        public bool IsVideoGallery { get; set; }
        /// <summary>
        /// Boolean value for whether Gallery is grade level dependent or not
        /// </summary>
        public bool IsGalleryGradeLevelDependent { get; set; }

        /// <summary>
        ///Selects hometype Associate-School-Type Attendance-Month-Wise Course-Wise Currently-School-Offering First-Month-Of-Attendance Student-Wise
        ///Weekly-Nutrition-Menu
        /// </summary>
        public string HomeWorkType { get; set; }
        /// <summary>
        /// Specifies selected looktype Example Enrollment Type
        /// </summary>
        public string LookupCriteria { get; set; }
        /// <summary>
        /// Boolean variable to specify IsLookupYearDependent
        /// </summary>
        public bool IsLookUpYearDependent { get; set; }
        #region Parent Portal
        /// <summary>
        /// Online Payment amount
        /// </summary>
        public string PaymentAmount { get; set; }
        /// <summary>
        /// Student Name For Show In Parent Portal
        /// </summary>
        public string StudentName { get; set; }
        /// <summary>
        /// Student Number For Show In Parent Portal
        /// </summary>
        public string StudentNumber { get; set; }
        /// <summary>
        /// Student Grrade Level For Show In Parent Portal
        /// </summary>
        public string GradeLevel { get; set; }
        /// <summary>
        /// Student Grade Section For Show In Parent Portal
        /// </summary>
        public string GradeSection { get; set; }
        /// <summary>
        /// The members from here to the end of the region carry no summaries; they hold payment
        /// results, one-time-password state and contact details for the parent portal.
        /// </summary>
        public string GRNumber { get; set; }
        public EAttachmentType EAttachmentType { get; set; }
        public string BankReferenceNumber { get; set; }
        public string TransactionNumber { get; set; }
        public string TransactionDate { get; set; }
        public string StatusMessage { get; set; }
        public string TransactionAmount { get; set; }
        public string Email { get; set; }
        public string MobileNumber { get; set; }
        public string OtpOption { get; set; }
        /// <summary>
        /// OtpTime is a non-nullable DateTime, so an unset value reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime OtpTime { get; set; }
        public bool IsPwdUpdateValid { get; set; }
        public bool IsYearDependant { get; set; }
        public string MerchantTransactionID { get; set; }
        public string DeviceToken { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// This list can be null until something assigns it, so readers must check before
        /// enumerating.
        /// </summary>
        public List<Guid> InvoiceDetailList { get; set; }
        #endregion
    }
}
