/*
 * Tests the complaint and teacher-message screens end to end through TestPhone. Each test signs
 * in, opens a child's tile, drives the screen with text commands and checks the rendered text.
 * Every test builds a fresh phone and server from the demo data, so complaint numbers and message
 * rows always start from the same seed. Failures are provoked by disposing phone.Server partway
 * through a flow. The next server call must then show an error alert instead of leaving the screen
 * as it was.
 */
using System.Linq;
using Xunit;

namespace Veldevik.Tests
{
    public class MessageTests
    {
        [Fact]
        public void ComplaintsAreListedAndFiltered()
        {
            using var phone = new TestPhone();
            string all = phone.OpenTile("Ravi Rao", "Complaints");
            Assert.Contains("(row) C-1001 | The bus was late three days this week. | Resolved | 05/11/2026", all);
            Assert.Contains("(row) C-1002 | The canteen ran out of lunch. | Open", all);
            // "pick 1 Open" sets the first picker on the list to Open. The filter must drop the
            // resolved C-1001 and keep C-1002, and switching the picker to Resolved then hides
            // C-1002.
            string open = phone.Do("pick 1 Open");
            Assert.DoesNotContain("C-1001", open);
            Assert.Contains("C-1002", open);
            Assert.DoesNotContain("C-1002", phone.Do("pick 1 Resolved"));
        }

        [Fact]
        public void AddingAComplaintStoresItOpenWithANewNumber()
        {
            using var phone = new TestPhone();
            phone.OpenTile("Ravi Rao", "Complaints");
            string form = phone.Do("tap Add");
            // The add form is prefilled with the parent's name and today's date formatted
            // dd-MM-yyyy, which is computed here when the assertion runs.
            Assert.Contains("Asha Rao\nDate :\n" + System.DateTime.Now.ToString("dd-MM-yyyy"), form);
            Assert.Contains("kiran@example.com\nPhone Number :\n+91 98450 33333", form);
            Assert.Contains("choices: Transport | Canteen | Fees", form);
            phone.Do("type 1 The driver drives too fast.");
            phone.Do("pick Select Transport");
            Assert.Contains("added successfully", phone.Do("tap Save"));
            // The new complaint takes the next number after the two seeded ones (C-1003) and is
            // stored as Open. The list returns only after the success alert is answered.
            Assert.Contains("(row) C-1003 | The driver drives too fast. | Open", phone.Do("answer Ok"));
        }

        [Fact]
        public void EditingAnOpenComplaintUpdatesThatComplaintOnly()
        {
            using var phone = new TestPhone();
            phone.OpenTile("Ravi Rao", "Complaints");
            // "tap 6" taps the sixth tappable element, which in the seeded list is the open
            // complaint, so the editor must hold that complaint's text.
            string form = phone.Do("tap 6");
            Assert.Contains("Editor \"\": The canteen ran out of lunch.", form);
            phone.Do("type 1 The canteen ran out of lunch twice.");
            phone.Do("tap Save");
            string list = phone.Do("answer Ok");
            Assert.Contains("(row) C-1002 | The canteen ran out of lunch twice. | Open", list);
            Assert.Contains("(row) C-1001 | The bus was late three days this week.", list);
            // Counting the server's Complaints array shows that the save replaced the existing
            // entry instead of adding a new one.
            Assert.Equal(2, phone.Server.Data["Complaints"].Count());
        }

        [Fact]
        public void AComplaintThatCannotBeSavedOrOpenedSaysSo()
        {
            using var phone = new TestPhone();
            phone.OpenTile("Ravi Rao", "Complaints");
            phone.Do("tap Add");
            // The server is stopped while the form is open, so the Save below must end in an error
            // alert rather than the success one.
            phone.Server.Dispose();
            phone.Do("type 1 The driver drives too fast.");
            phone.Do("pick Select Transport");
            Assert.Contains("[ALERT] Error", phone.Do("tap Save"));
            phone.Do("answer Ok");
            // Leaving the form raises a prompt, which is answered Ok before a list row is tapped
            // again.
            phone.Do("back");
            phone.Do("answer Ok");
            // With the server stopped, opening a complaint also fails with an error alert. After
            // the remaining alerts are answered, the app lands on the Communication screen.
            Assert.Contains("[ALERT] Error", phone.Do("tap 6"));
            phone.Do("answer Ok");
            Assert.Contains("=== Parent App - Communication ===", phone.Do("answer Ok"));
        }

        [Fact]
        public void AResolvedComplaintOpensReadOnly()
        {
            using var phone = new TestPhone();
            phone.OpenTile("Ravi Rao", "Complaints");
            string form = phone.Do("tap 4");
            // A resolved complaint opens the same form as an open one, but both its editor and its
            // picker are marked locked.
            Assert.Contains("Editor \"\": The bus was late three days this week. (locked)", form);
            Assert.Contains("Picker \"Select\": Transport   choices: Transport | Canteen | Fees (locked)", form);
        }

        [Fact]
        public void MessagesToATeacherAreSentAndShown()
        {
            using var phone = new TestPhone();
            string teachers = phone.OpenTile("Ravi Rao", "Communication");
            Assert.Contains("(row) Mrs. Iyer (Mathematics)", teachers);
            Assert.Contains("(row) Mr. Das (English)", teachers);
            Assert.DoesNotContain("Khan", teachers);

            string chat = phone.Do("tap Iyer");
            // Each message row carries a colour tag, and the two sides of the conversation use two
            // different colours.
            Assert.Contains("[2] (row) Is there a maths test on Monday?  {#FFD3FFC4}\n[3] (row) Yes, on fractions.  {#FFADD8E6}", chat);
            // Tapping Send with an empty entry is refused with an alert, and nothing is added to
            // the chat.
            Assert.Contains("[ALERT] Alert!: Please Type message", phone.Do("tap Send"));
            phone.Do("answer Ok");
            phone.Do("type 4 Thank you!");
            // A sent message is appended as row 4 in the same colour as the parent's earlier
            // question, and the entry below it is emptied.
            Assert.Contains("[4] (row) Thank you!  {#FFD3FFC4}\n[5] Entry \"\":  ", phone.Do("tap Send"));
            Assert.Contains("(row) Mr. Das (English)", phone.Do("tap Back"));

            phone.Do("tap Iyer");
            // The chat is reopened and then the server is stopped, so the next send must fail with
            // an error alert.
            phone.Server.Dispose();
            phone.Do("type 5 See you then.");
            Assert.Contains("[ALERT] Error", phone.Do("tap Send"));
        }
    }
}
