/*
 * Declares the envelope for server calls, whose parameters travel as plain strings, plus small
 * enums naming OTP channels, login flows, a key kind, report and pocket-money tabs and an
 * attachment kind.
 */
using System.Collections.Generic;

namespace Veldevik
{
    /// <summary>
    /// The envelope of every call to the school's server.
    /// </summary>
    public class ExProCallObject
    {
        public string Target { get; set; }
        public string ParamType { get; set; }
        public string Method { get; set; }
        public List<string> Parameters { get; set; }
        public string SessionType { get; set; }
    }

    public enum EOtpType { Mobile, Email }

    public enum ELoginType { ForgotPassword, OTP, ResetPassword }

    public enum KeyType { PaymentReferenceNumber }

    public enum ActiveTab { TermReport, MarkingPeriodReport, PocketMoneyCollection, PocketMoneyDeduction }

    public enum EAttachmentType { Announcement }
}
