/*
 * Pairs an OTP type value with a display description.
 */
using Veldevik.Models;
namespace Veldevik.Parent
{
    public class OTPOption
    {
        public EOtpType Option { get; set; }
        public string Description { get; set; }
    }
}
