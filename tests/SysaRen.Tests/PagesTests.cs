/*
 * One theory runs twice: first with the phone layout, then with the tablet layout, whose page
 * names end in "T" and whose candidate-details entry is a different tap target. It goes into the
 * session list and then a session's candidate list, opening each sort popup and closing it with
 * Back. It checks the first-name paste rule on the candidate edit page and on the details page.
 * Finally it reaches the documents and sync pages from the side menu.
 */
using System.Threading.Tasks;
using SysaRen.Device;
using Xunit;

namespace SysaRen.Tests
{
    /// <summary>Every main page opens through the app's own navigation, on a phone and on a tablet.</summary>
    public class PagesTests
    {
        [Theory]
        [InlineData(false, "MainMenuPage", "SessionsPage", "CandidatesPage", "tap: image (picture)", "CandidateDetailsPage")]
        [InlineData(true, "MainMenuPageT", "SessionsPageT", "CandidatesPageT", "fiche_icon_blue.png", "CandidateDetailsPageT")]
        public async Task Pages_OpenThroughTheMenusAndLists(bool tablet, string mainMenu, string sessions, string candidates, string detailsTap, string details)
        {
            // The server is declared before the phone, so the phone is disposed first when the
            // test ends.
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start(tablet);
            phone.LogIn("examinateur", "exam2026", mainMenu);

            phone.TapOn("SESSIONS");
            phone.Expect(sessions);
            phone.TapOn("more_icon.png");
            phone.Expect("OrderSessionsByPopup");
            phone.Back();
            phone.TapOn("row: TCF");
            phone.Expect(candidates);
            phone.TapOn("more_icon.png");
            phone.Expect("OrderCandidates");
            phone.Back();
            phone.TapOn("edit_icon.png");
            phone.Expect("InfosCandidatePage");
            PasteIntoTheFirstName(phone);
            phone.TapOn("back_arrow_icon.png");
            phone.Expect(candidates);
            phone.TapOn(detailsTap);
            phone.Expect(details);
            PasteIntoTheFirstName(phone);

            phone.Menu();
            phone.TapOn("DOCUMENTS");
            phone.Expect("DocumentsPage");
            phone.Menu();
            phone.TapOn("Pending transfers");
            phone.Expect("SyncPage");
        }

        /// <summary>A pasted first name longer than 50 letters, with a digit among the first 50, leaves the name as it was.</summary>
        static void PasteIntoTheFirstName(Phone phone)
        {
            // The first-name entry is numbered one after its label on the screen.
            var n = phone.Find("label: FIRST NAME") + 1;
            // The pasted text is 68 characters long: "Youssef2" is 8, plus 60 'e'. Its digit is
            // the 8th character.
            phone.Type(n, "Youssef2" + new string('e', 60));
            // The entry's line must end right after "Youssef", so none of the pasted text was
            // kept.
            Assert.Contains($"[{n}] entry: Youssef\n", phone.Screen);
        }
    }
}
