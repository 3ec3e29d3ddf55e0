using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralleza.Windows.ApiModels;
using Ralleza.Windows.ApiModels.V2;
using Ralleza.Windows.Core.Services;
using Xunit;

namespace Ralleza.Windows.Tests
{
    public class RallezaIoTests
    {
        [Fact]
        public void ASecondPeriodSave_AppendsImagesWithoutTheirData_AndTakesTheCallersDuration()
        {
            StubServer.ClearFiles();
            var start = new DateTime(2026, 12, 1, 9, 0, 0, DateTimeKind.Utc);
            var period = new PeriodV2 { Id = Guid.NewGuid(), ProjectId = Guid.NewGuid(), DateStart = start, DateEnd = start.AddMinutes(1) };
            var noActivity = new Dictionary<DateTime, string>();

            RallezaIo.SaveLogPeriodV2(period, new List<ImageDetail> { new ImageDetail { FileName = "scr1.jpg", Base64Data = "AAAA" } }, noActivity);
            period.DateEnd = start.AddMinutes(30);
            RallezaIo.SaveLogPeriodV2(period, new List<ImageDetail> { new ImageDetail { FileName = "scr2.jpg", Base64Data = "BBBB" } }, noActivity);

            var saved = RallezaIo.LoadLogPeriodV2().Single();
            Assert.Equal(new[] { "scr1.jpg", "scr2.jpg" }, saved.Images.Select(x => x.FileName));
            Assert.All(saved.Images, x => Assert.Empty(x.Base64Data));
            Assert.Equal(1800, saved.Duration);
        }

        [Fact]
        public void ApplicationTime_IsReadBackByProject_AndNullForAnUnknownOne()
        {
            StubServer.ClearFiles();
            var projectId = Guid.NewGuid();
            RallezaIo.SaveApplicationTime(new List<ApplicationTimeV2>
            {
                new ApplicationTimeV2 { ProjectId = projectId, ApplicationName = "editor", Duration = 90 },
                new ApplicationTimeV2 { ProjectId = Guid.NewGuid(), ApplicationName = "browser", Duration = 30 }
            });

            var saved = RallezaIo.LoadApplicationTimeByProjectId(projectId).Single();
            Assert.Equal(new object[] { "editor", 90.0 }, new object[] { saved.ApplicationName, saved.Duration });
            Assert.Null(RallezaIo.LoadApplicationTimeByProjectId(Guid.NewGuid()));
        }

        [Fact]
        public void DeleteScreenshots_WithAList_DeletesOnlyThose()
        {
            StubServer.ClearFiles();
            File.WriteAllText(RallezaIo.GetScreenShotPath("scr1.jpg"), "1");
            File.WriteAllText(RallezaIo.GetScreenShotPath("scr2.jpg"), "2");

            RallezaIo.DeleteScreenshots(new List<string> { "scr1.jpg" });

            Assert.Equal(new[] { "scr2.jpg" }, RallezaIo.GetScreenshotsBytes().Keys);
        }
    }
}
