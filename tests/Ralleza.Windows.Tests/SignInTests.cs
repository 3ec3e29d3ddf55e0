using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Ralleza.Windows.Core.Services;
using Ralleza.Windows.Core.Services.IO;
using Ralleza.Windows.Models;
using Xunit;

namespace Ralleza.Windows.Tests
{
    [Collection("Server")]
    public class SignInTests
    {
        private readonly StubServer _server;

        public SignInTests(StubServer server)
        {
            _server = server;
        }

        [Fact]
        public async Task GoodCredentials_GiveATokenThatOpensTheUsersProjects()
        {
            var token = await WebService.GetToken(StubServer.Email, StubServer.Password);

            // The login window seeds the clock from it in the user's language.
            DateTime.Parse(token.Issued, new CultureInfo("ru-RU"));
            var projects = (await new WebService(token.AccessToken).GetProjects()).Projects;
            var website = projects.Single(x => x.Name == "Website");
            Assert.Contains(website.Notes, x => x.Message == "Landing page" && x.ProjectId == website.Id);
        }

        [Fact]
        public async Task WrongPasswordGivesNoToken_AndNoTokenGetsNoProjects()
        {
            Assert.Null(await WebService.GetToken(StubServer.Email, "wrong"));
            // A token the server never issued must make the request fail with an exception, not
            // return an empty list.
            await Assert.ThrowsAsync<HttpRequestException>(() => new WebService("not-issued").GetProjects());
        }

        [Fact]
        public async Task TestConnection_IsFalseWhenNothingListens()
        {
            // The shared server goes down only for this test; the finally restarts it so the rest
            // of the collection still has it.
            _server.Stop();
            try
            {
                Assert.False(await WebService.TestConnection());
            }
            finally
            {
                _server.Start();
            }
        }

        [Fact]
        public void RememberedLogin_IsReadBackAsSaved_AndNotAtAllWhenDamaged()
        {
            StubServer.ClearFiles();
            // With the folder just emptied there is no Login.dat, so SafeLoad gives null instead
            // of throwing.
            Assert.Null(SecureSevice.SafeLoad());

            SecureSevice.Save(new LoginInfoModel { Login = StubServer.Email, Password = StubServer.Password, Token = "token", Remember = true });
            var saved = SecureSevice.SafeLoad();
            Assert.Equal(new object[] { StubServer.Email, StubServer.Password, "token", true }, new object[] { saved.Login, saved.Password, saved.Token, saved.Remember });
            // The saved file must not hold the password as plain text.
            Assert.DoesNotContain(StubServer.Password, File.ReadAllText(Path.Combine(BaseIoService.GetApplicationPath(), "Login.dat")));

            // Content in no saved format must make SafeLoad give null, not throw.
            File.WriteAllText(Path.Combine(BaseIoService.GetApplicationPath(), "Login.dat"), "damaged");
            Assert.Null(SecureSevice.SafeLoad());
        }

        [Fact]
        public void Settings_StartFromDefaults_AndAreReadBackAsSaved()
        {
            StubServer.ClearFiles();
            var settings = SettingsService.Get();
            // These defaults hold because ClearFiles removed any settings file.
            Assert.Equal("", settings.Language);
            Assert.Equal("GarrozaTests", settings.AutoRunKey);
            Assert.False(settings.PlaySound);

            settings.Language = "ru";
            settings.PlaySound = true;
            settings.UserEmail = StubServer.Email;
            SettingsService.Save(settings);
            // Read back through Default, not the object just saved; AutoRunKey was never set and
            // must keep its default.
            var saved = SettingsService.Default;
            Assert.Equal(new object[] { "ru", true, StubServer.Email, "GarrozaTests" }, new object[] { saved.Language, saved.PlaySound, saved.UserEmail, saved.AutoRunKey });
        }
    }
}
