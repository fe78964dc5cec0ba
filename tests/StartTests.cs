/*
 * Tests the app's first screen and two platform services fetched through DependencyService, for
 * sharing a picture and for uninstalling the app. Platform calls run on the phone's screen loop
 * through Loop.Run. Their effects are read from the intents written to phone.Output and from the
 * files in the phone's download folder.
 */
using System.IO;
using System.Linq;
using Veldevik.Parent;
using Xamarin.Forms;
using Xunit;

namespace Veldevik.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheMainActivityShowsTheLoginPageAndRefusesEmptyFields()
        {
            using var phone = new TestPhone();

            Assert.Contains("Veldevik School", phone.Screen);
            Assert.Contains("Entry \"Org code\"", phone.Screen);
            // The Org code field is drawn with a white fill and a 3px outline.
            Assert.Contains("{fill #FFFFFFFF, outline 3px #FF00BFFF}", phone.Screen);
            phone.Do("type \"Password\" secret");
            // The password entry shows one star per typed character, so "secret" appears as six
            // stars.
            Assert.Contains("Entry \"Password\": ******", phone.Screen);

            // Login with empty name fields raises Invalid Credentials. Cancelling the alert leaves
            // the login form in place.
            phone.Do("tap Login");
            Assert.Contains("[ALERT] Invalid Credentials", phone.Screen);
            phone.Do("answer Cancel");
            Assert.DoesNotContain("[ALERT]", phone.Screen);
            Assert.Contains("Button \"Login\"", phone.Screen);

            phone.Do("tap Forgot Password?");
            Assert.Contains("=== Forgot Password ===", phone.Screen);
            phone.Do("back");
            Assert.Contains("Login to your account", phone.Screen);
        }

        [Fact]
        public void ShareWritesThePictureToDownloadsAndStartsTheChooser()
        {
            using var phone = new TestPhone();
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 0x0D, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0, 0x90, 0x77, 0x53, 0xDE,
                0, 0, 0, 0x0C, 0x49, 0x44, 0x41, 0x54, 0x08, 0xD7, 0x63, 0xF8, 0xCF, 0xC0, 0, 0, 0x03, 0x01, 0x01, 0, 0x18, 0xDD, 0x8D, 0xB0, 0, 0, 0, 0, 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82 };

            // The share call is run on the phone's screen loop rather than directly from the test
            // thread.
            phone.Phone.Screen.Loop.Run(() => DependencyService.Get<IShareImage>().Share("image", png));
            phone.Do("show");

            // The picture is saved as logo.jpeg in the download folder, whatever title is passed
            // to Share.
            string saved = Path.Combine(phone.Phone.DownloadFolder, "logo.jpeg");
            Assert.True(File.Exists(saved));
            // The saved file's first bytes differ from the start of the bytes passed in, so the
            // file is not a plain copy of the input.
            Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, File.ReadAllBytes(saved).Take(3));
            Assert.Contains("act=android.intent.action.CHOOSER", phone.Output.ToString());
            // The send intent points at the saved file through a content URI from the app's file
            // provider rather than a file path.
            Assert.Contains("act=android.intent.action.SEND typ=image/jpeg flg=0x1 android.intent.extra.STREAM=content://com.veldevik.parent.fileprovider/downloads/logo.jpeg", phone.Output.ToString());
        }

        [Fact]
        public void UninstallPromptsForTheAppsOwnPackage()
        {
            using var phone = new TestPhone();
            phone.Phone.Screen.Loop.Run(() => DependencyService.Get<UninstallApp>().Uninstallapp());
            // The uninstall intent names the app's own package.
            Assert.Contains("intent started: Intent { act=android.intent.action.UNINSTALL_PACKAGE dat=package:com.veldevik.parent flg=0x10000000 }", phone.Output.ToString());
        }
    }
}
