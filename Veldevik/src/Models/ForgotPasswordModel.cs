/*
 * Carries the fields of a password reset request: organization, user and database identity, the
 * OTP type and login type, mobile number and email, the received OTP, and the new password entered
 * twice.
 */
namespace Veldevik.Models
{
    public class ForgotPasswordModel
    {
        public string OrgCode { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UserId { get; set; }
        public string LoginName { get; set; }
        public string DBName { get; set; }
        public EOtpType OtpType { get; set; }
        public ELoginType Logintype { get; set; }
        public string MobileNumber { get; set; }
        public string Email { get; set; }
        public string OTP { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
