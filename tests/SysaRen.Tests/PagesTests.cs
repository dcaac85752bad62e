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
            phone.TapOn("back_arrow_icon.png");
            phone.Expect(candidates);
            phone.TapOn(detailsTap);
            phone.Expect(details);

            phone.Menu();
            phone.TapOn("DOCUMENTS");
            phone.Expect("DocumentsPage");
            phone.Menu();
            phone.TapOn("Pending transfers");
            phone.Expect("SyncPage");
        }
    }
}
