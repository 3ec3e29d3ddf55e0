using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ralleza.Windows.ApiModels;
using Ralleza.Windows.ApiModels.V2;
using Ralleza.Windows.Enums;

namespace Ralleza.Windows.Core.Services
{
    /// <summary>
    /// The running period: kept on disk each minute with the screenshots taken every ten minutes,
    /// and sent with them to the server at a sync. The main window drives it once a second.
    /// </summary>
    public class TrackingService
    {
        private static readonly TimeSpan SaveInterval = TimeSpan.FromMinutes(1);
        private static readonly TimeSpan ScreenshotInterval = TimeSpan.FromMinutes(10);

        private readonly CustomClock _clock;
        private readonly WebService _webService;
        private readonly List<ImageDetail> _images = new List<ImageDetail>();
        private DateTime _lastSave;
        private DateTime _lastScreenshot;

        public TrackingService(CustomClock clock, WebService webService)
        {
            _clock = clock;
            _webService = webService;
        }

        /// <summary>
        /// The running period, null while stopped.
        /// </summary>
        public PeriodV2 Period { get; private set; }

        public bool IsRun => Period != null;

        public double PeriodSeconds => IsRun ? (_clock.UtcNow - Period.DateStart).TotalSeconds : 0;

        public void Start(Guid projectId, NoteClientModel note)
        {
            var now = _clock.UtcNow;
            Period = new PeriodV2
            {
                Id = Guid.NewGuid(),
                ProjectId = projectId,
                DateStart = now,
                DateIntervalStart = now,
                DateEnd = now,
                TimeZone = TimeZoneInfo.Local.Id,
                Note = note
            };
            _lastSave = now;
            _lastScreenshot = now;
            RallezaIo.SaveLogPeriodV2(Period, _images, new Dictionary<DateTime, string>());
        }

        /// <summary>
        /// Saves the period when a minute has passed and takes a screenshot when ten have. Returns
        /// the path of the screenshot taken now, or null.
        /// </summary>
        public string Tick()
        {
            var now = _clock.UtcNow;
            var screenshot = now - _lastScreenshot >= ScreenshotInterval ? TakeScreenshot() : null;
            if (now - _lastSave >= SaveInterval)
                Save();
            return screenshot;
        }

        /// <summary>
        /// Saves the minute since the last save, with the screenshots taken in it.
        /// </summary>
        public void Save()
        {
            var now = _clock.UtcNow;
            Period.DateEnd = now;
            Period.DateIntervalStart = _lastSave;
            RallezaIo.SaveLogPeriodV2(Period, _images, new Dictionary<DateTime, string>());
            _images.Clear();
            _lastSave = now;
        }

        /// <summary>
        /// Captures the primary screen into the screenshots folder and puts a copy in the last
        /// screenshot folder, whose path it returns.
        /// </summary>
        public string TakeScreenshot()
        {
            var now = _clock.UtcNow;
            var fileName = $"scr{now.ToLocalTime():yyyy-MM-dd_HH-mm-ss}.jpg";
            var bounds = Screen.PrimaryScreen.Bounds;
            using (var bitmap = new Bitmap(bounds.Width, bounds.Height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                bitmap.Save(RallezaIo.GetScreenShotPath(fileName), ImageFormat.Jpeg);
            }

            foreach (var old in Directory.GetFiles(RallezaIo.GetLastScreenshotPath()))
            {
                try
                {
                    File.Delete(old);
                }
                catch (IOException x)
                {
                    RallezaIo.SaveLog($"Can't delete the last screenshot ({x.Message})", LogErrorTypes.Error);
                }
            }
            var lastPath = RallezaIo.GetLastScreenshotPath(fileName);
            File.Copy(RallezaIo.GetScreenShotPath(fileName), lastPath);

            _images.Add(new ImageDetail { Date = now, FileName = fileName });
            _lastScreenshot = now;
            return lastPath;
        }

        /// <summary>
        /// Saves the period a last time and ends it. Returns the finished period.
        /// </summary>
        public PeriodV2 Stop()
        {
            Save();
            var period = Period;
            Period = null;
            return period;
        }

        /// <summary>
        /// Sends every stored period and screenshot; only when the server took them are they removed
        /// from disk. False when the server can't be reached or refuses, and everything stays.
        /// </summary>
        public async Task<bool> Sync()
        {
            var periods = RallezaIo.LoadLogPeriodV2();
            var screenshots = RallezaIo.GetScreenshotsBytes();
            try
            {
                await _webService.SendPeriods(periods);
                await _webService.SendScreenshots(screenshots.Select(x => new Screenshot { FileName = x.Key, Image = x.Value }).ToList());
            }
            catch (HttpRequestException x)
            {
                RallezaIo.SaveLog($"Can't sync ({x.Message})", LogErrorTypes.Error);
                return false;
            }

            RallezaIo.DeleteOldPeriods();
            RallezaIo.DeleteScreenshots(screenshots.Keys.ToList());
            return true;
        }
    }
}
