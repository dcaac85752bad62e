using System.Threading.Tasks;
using SysaRen.Device;
using Xunit;

namespace SysaRen.Tests
{
    /// <summary>Jobs 1 to 4: start, online and offline log-in, language.</summary>
    public class StartAndLoginTests
    {
        [Fact]
        public void Start_ShowsTheLoginPageOfThePhoneOrOfTheTablet()
        {
            using (var phone = Phone.Start())
                phone.Expect("== LoginPage ==");
            using (var tablet = Phone.Start(tablet: true))
                tablet.Expect("== LoginPageT ==");
        }

        [Fact]
        public async Task LogIn_Online_LeadsEachProfileToItsShell()
        {
            await using var server = await CentreServer.StartAsync();
            using (var phone = Phone.Start())
            {
                phone.LogIn("examinateur", "exam2026");
                phone.Menu();
                phone.Expect("Log out");
            }
            using (var phone = Phone.Start())
                phone.LogIn("responsable", "resp2026", "SyncPage");
        }

        [Fact]
        public async Task LogIn_WrongOrEmptyCredentials_ShowsAMessage()
        {
            await using var server = await CentreServer.StartAsync();
            using var phone = Phone.Start();
            phone.LogIn("examinateur", "wrong", null);
            phone.Expect("Identifiant ou mot de passe incorrect.");
            phone.LogIn("", "", null);
            Assert.Contains("== LoginPage", phone.Screen);
        }
    }
}
