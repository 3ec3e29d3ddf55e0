using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ralleza.Windows.ApiModels;
using Ralleza.Windows.ApiModels.V2;
using Ralleza.Windows.Core;
using Ralleza.Windows.Core.Services;
using Xunit;

namespace Ralleza.Windows.Tests
{
    [Collection("Server")]
    public class TrackingTests
    {
        private readonly StubServer _server;

        public TrackingTests(StubServer server)
        {
            _server = server;
        }

        private static async Task<(WebService, TrackingService, Project)> SignIn()
        {
            // Each test starts from an empty folder, so the file counts below see only its own
            // files.
            StubServer.ClearFiles();
            var token = await WebService.GetToken(StubServer.Email, StubServer.Password);
            var web = new WebService(token.AccessToken);
            var project = (await web.GetProjects()).Projects.Single(x => x.Name == "Website");
            // The clock is seeded from the server's issue time, as the login window does.
            return (web, new TrackingService(new CustomClock(DateTime.Parse(token.Issued), TimeZoneInfo.Local), web), project);
        }

        private static NoteClientModel NewNote(Project project)
        {
            // A fresh InternalId lets the test find its note among notes left by earlier runs.
            return new NoteClientModel { InternalId = Guid.NewGuid(), Message = "Release notes", ProjectId = project.Id, DateTime = DateTime.UtcNow, Type = NoteType.New };
        }

        [Fact]
        public async Task ARunSavedStoppedAndSynced_ReachesTheServer_AndLeavesNothingOnDisk()
        {
            var (web, tracking, before) = await SignIn();
            var note = NewNote(before);

            tracking.Start(before.Id, note);
            // The two one-second sleeps make the period at least 2 s, the low end of the range
            // checked below.
            Thread.Sleep(1000);
            tracking.Save();
            var lastScreenshot = tracking.TakeScreenshot();
            Thread.Sleep(1000);
            tracking.Save();
            // The second Save must still leave one period, holding only the last screenshot.
            var stored = RallezaIo.LoadLogPeriodV2().Single();
            Assert.Equal(Path.GetFileName(lastScreenshot), stored.Images.Single().FileName);
            Assert.True(File.Exists(lastScreenshot));
            var period = tracking.Stop();
            // A period list left by the older XML period methods.
            File.WriteAllText(RallezaIo.GetPeriodPath("Log_Periods.xml"), "<?xml version=\"1.0\"?><ArrayOfString />");

            // Sync must succeed with the leftover XML list present.
            Assert.True(await tracking.Sync());

            var seconds = (period.DateEnd - period.DateStart).TotalSeconds;
            Assert.InRange(seconds, 2, 10);
            var after = (await web.GetProjects()).Projects.Single(x => x.Id == before.Id);
            // Allows for the server rounding the duration: 2.4 s accepts a gain of 1 to 3.
            Assert.InRange(after.Duration - before.Duration, Math.Floor(seconds) - 1, Math.Ceiling(seconds));
            var newNote = after.Notes.Single(x => x.InternalId == note.InternalId);
            Assert.Equal("Release notes", newNote.Message);
            // Equal to three decimal places.
            Assert.Equal(seconds, newNote.Duration, 3);
            Assert.Empty(RallezaIo.LoadLogPeriodV2());
            Assert.Empty(RallezaIo.GetScreenshotsBytes());
        }

        [Fact]
        public async Task ASyncWithTheServerDown_KeepsEveryFile()
        {
            var (_, tracking, project) = await SignIn();
            tracking.Start(project.Id, NewNote(project));
            tracking.TakeScreenshot();
            tracking.Stop();

            // The server stops only after the run is on disk, so only Sync meets it down.
            _server.Stop();
            try
            {
                Assert.False(await tracking.Sync());
            }
            finally
            {
                _server.Start();
            }
            Assert.Single(RallezaIo.LoadLogPeriodV2());
            Assert.Single(RallezaIo.GetScreenshotsBytes());
        }

        [Fact]
        public void Labels_CountHoursPast24_AndTheClockRunsOnFromItsSeed()
        {
            // 1 day 2 h gives 26 hours, not a day count.
            Assert.Equal("26:05:09", TextService.GetTotalTimeLabel(new TimeSpan(1, 2, 5, 9)));

            var seed = DateTime.Parse("2020-01-01T00:00:00Z");
            var now = new CustomClock(seed, TimeZoneInfo.Local).UtcNow;
            // Parsing the Z string gives local time, yet UtcNow must come back as UTC; the 5 s
            // range allows for a slow run.
            Assert.Equal(DateTimeKind.Utc, now.Kind);
            Assert.InRange(now, seed.ToUniversalTime(), seed.ToUniversalTime().AddSeconds(5));
        }
    }
}
