// Part of the school server stand-in: sign-in, password reset and the parent's children.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace VeldevikService
{
    public partial class SchoolServer
    {
        static readonly Random random = new Random();
        static readonly TimeSpan otpLifetime = TimeSpan.FromMinutes(10);

        void RegisterTargets()
        {
            targets["LoginSessionDetails"] = call => call.ParamType == "LoginInfo" ? PasswordReset(call) : SignIn(call);
            targets["ChildrenDetailList"] = call => new JArray(Where("Children", ("ParentId", call.Param["ParentId"])));
            RegisterChildScreens();
            RegisterGallery();
            RegisterMessages();
            RegisterPayments();
            RegisterTransport();
        }

        /// <summary>The parent's session for right credentials; a session with an empty ParentId for wrong ones.</summary>
        JToken SignIn(Call call)
        {
            JObject parent = Where("Parents", ("OrgCode", call.Param["OrgCode"]), ("UserName", call.Param["UserName"]), ("Password", call.Param["Password"])).FirstOrDefault();
            if (parent == null)
                return new JObject { ["ParentId"] = Guid.Empty };
            var session = (JObject)parent["Session"].DeepClone();
            session["OrgCode"] = parent["OrgCode"];
            session["DeviceToken"] = call.Param["DeviceToken"];
            return session;
        }

        /// <summary>The user is found by UserId, and by OrgCode where one is sent.</summary>
        JToken PasswordReset(Call call)
        {
            string orgCode = (string)call.Param["OrgCode"];
            JObject parent = Table("Parents").Cast<JObject>().FirstOrDefault(p => Same(p["UserName"], call.Param["UserId"])
                && (string.IsNullOrEmpty(orgCode) || Same(p["OrgCode"], orgCode)));
            if (parent == null)
                return null;
            var session = (JObject)parent["Session"];
            switch ((Veldevik.ELoginType)(int)call.Param["Logintype"])
            {
                case Veldevik.ELoginType.ForgotPassword:
                    return new JObject { ["MobileNumber"] = session["MobileNumber"], ["Email"] = session["Email"] };
                case Veldevik.ELoginType.OTP:
                    string code = random.Next(100000, 1000000).ToString();
                    parent["Otp"] = new JObject { ["Code"] = code, ["Time"] = DateTime.UtcNow };
                    Save();
                    bool email = (Veldevik.EOtpType)(int)call.Param["OtpType"] == Veldevik.EOtpType.Email;
                    Log.WriteLine((email ? "[mail] to " + session["Email"] : "[sms] to " + session["MobileNumber"]) + ": your one-time password is " + code);
                    Log.Flush();
                    return new JObject { ["OtpTime"] = DateTime.UtcNow };
                case Veldevik.ELoginType.ResetPassword:
                    var otp = parent["Otp"] as JObject;
                    if (otp == null || !Same(otp["Code"], call.Param["OTP"]) || DateTime.UtcNow - (DateTime)otp["Time"] > otpLifetime
                        || string.IsNullOrEmpty((string)call.Param["NewPassword"]))
                        return null;
                    parent["Password"] = call.Param["NewPassword"];
                    parent.Remove("Otp");
                    Save();
                    return new JObject { ["IsPwdUpdateValid"] = true };
            }
            return null;
        }
    }
}
