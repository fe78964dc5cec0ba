/*
 * Tests sign-in, automatic sign-in on the next start, logout, the newer-version prompt and the
 * forgot-password flow, each on a fresh TestPhone. Restart launches the app again over the same
 * storage folder. Whatever the app saved there carries over to the next start, but the screen
 * state does not. Server-side effects are read back through phone.Server.Data and through the
 * server log, which records sent mails and one-time passwords.
 */
using System.IO;
using Plugin.LatestVersion;
using Xunit;

namespace Veldevik.Tests
{
    public class SignInTests
    {
        [Fact]
        public void SignInShowsTheParentsChildrenOldestFirst()
        {
            using var phone = new TestPhone();

            string dashboard = phone.SignIn();

            Assert.Contains("Welcome, Asha Rao!", dashboard);
            // Children are listed oldest first, so the Grade 8 child must come before the Grade 5
            // child; (.|\n)* lets the match run across lines.
            Assert.Matches("Meera Rao \\| Grade 8 - B \\| Veldevik School(.|\\n)*Ravi Rao \\| Grade 5 - A", dashboard);
            // Tom Mathew belongs to another parent's sign-in and must not appear on this
            // dashboard.
            Assert.DoesNotContain("Tom Mathew", dashboard);
        }

        [Fact]
        public void AWrongPasswordOrAStoppedServerIsRefused()
        {
            using var phone = new TestPhone();

            Assert.Contains("[ALERT] Invalid Credentials", phone.SignIn("asha", "wrong"));
            phone.Do("answer Cancel");
            phone.Server.Dispose();
            // Once the server is stopped, Login reports that the service cannot be reached instead
            // of showing Invalid Credentials.
            Assert.Contains("Unable to reach service URL.", phone.Do("tap Login"));
        }

        [Fact]
        public void TheNextStartSignsInByItselfUntilLogout()
        {
            using var phone = new TestPhone();
            phone.SignIn();

            // Restart keeps the storage folder, so the saved session signs the parent in without
            // any typing.
            phone.Restart();
            Assert.Contains("Welcome, Asha Rao!", phone.Screen);
            string menu = phone.Do("menu");
            Assert.Contains("Asha Rao", menu);
            Assert.Contains("+91 98450 11111", menu);
            Assert.Contains("Welcome, Asha Rao!", phone.Do("tap Dashboard"));

            phone.Do("menu");
            Assert.Contains("Login to your account", phone.Do("tap Logout"));
            phone.Restart();
            Assert.Contains("Login to your account", phone.Screen);
            // After logout the secure storage file must no longer contain the user name, and the
            // next start shows the login page.
            Assert.DoesNotContain("asha", File.ReadAllText(Path.Combine(phone.Storage, "securestorage.txt")));
        }

        [Fact]
        public void ANewerVersionInTheStoreIsOffered()
        {
            using var phone = new TestPhone();
            Assert.DoesNotContain("New Version", phone.SignIn());

            // LatestVersionNumber is static, so it stays set for every later test; the finally
            // block clears it even if an assertion fails.
            CrossLatestVersion.Current.LatestVersionNumber = "9.9.9.9";
            try
            {
                phone.Restart();
                Assert.Contains("[ALERT] New Version", phone.Screen);
                phone.Do("answer Yes");
                // Answering Yes starts a view intent for the app's store page, and the intent is
                // written to phone.Output.
                Assert.Contains("act=android.intent.action.VIEW dat=market://details?id=veldevik.parent.app", phone.Output.ToString());
            }
            finally
            {
                CrossLatestVersion.Current.LatestVersionNumber = null;
            }
        }

        [Fact]
        public void ForgotPasswordOffersOnlyTheContactsTheParentHas()
        {
            using var phone = new TestPhone();
            // With the session's email cleared, the reset screen offers only the phone number as a
            // channel.
            phone.Server.Data["Parents"][0]["Session"]["Email"] = null;
            phone.Do("tap Forgot Password?");
            phone.Do("type \"Org code\" VLD");
            phone.Do("type \"User name\" asha");
            string next = phone.Do("tap Next");
            Assert.Contains("choices: +91 98450 11111", next);
            Assert.DoesNotContain("asha@example.com", next);
        }

        [Fact]
        public void ForgotPasswordResetsItWithTheCodeSentOnTheChosenChannel()
        {
            using var phone = new TestPhone();
            phone.Do("tap Forgot Password?");
            phone.Do("type \"Org code\" VLD");
            phone.Do("type \"User name\" asha");
            Assert.Contains("choices: +91 98450 11111 | asha@example.com", phone.Do("tap Next"));
            phone.Do("pick Select asha@example.com");
            // Sending the code disables Resend until 121 seconds have passed, and the server logs
            // the mail to the chosen address.
            Assert.Matches("Resend\".* \\(disabled\\)", phone.Do("tap Send OTP"));
            Assert.Contains("[mail] to asha@example.com", phone.ServerLog.ToString());
            Assert.Matches("Button \"Resend\"[^(]*\\n", phone.Do("wait 121"));

            // With a wrong code, mismatched passwords still raise Password mismatch. Matching
            // passwords then show no alert, but the old password keeps working.
            phone.Do("type \"Enter OTP\" 000000");
            phone.Do("tap Next");
            phone.Do("type \"New Password\" fresh1");
            phone.Do("type \"Confirm Password\" fresh2");
            Assert.Contains("Password mismatch", phone.Do("tap Next"));
            phone.Do("type \"Confirm Password\" fresh1");
            Assert.DoesNotContain("[ALERT]", phone.Do("tap Next"));

            phone.Do("back");
            // LastOtp reads the latest code from the server log, and entering it lets the same new
            // password complete the reset.
            phone.Do("type \"Enter OTP\" " + phone.LastOtp);
            phone.Do("tap Next");
            phone.Do("type \"New Password\" fresh1");
            phone.Do("type \"Confirm Password\" fresh1");
            Assert.Contains("Password changed Successfully", phone.Do("tap Next"));
            phone.Do("answer Ok");

            // After the reset the old password is refused and the new one signs in.
            Assert.Contains("Invalid Credentials", phone.SignIn("asha", "asha123"));
            phone.Do("answer Cancel");
            Assert.Contains("Welcome, Asha Rao!", phone.SignIn("asha", "fresh1"));
        }
    }
}
