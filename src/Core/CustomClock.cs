using System;
using System.Diagnostics;

namespace Ralleza.Windows.Core
{
    /// <summary>
    /// A clock seeded from a given time (for example the server's token issue time) that runs on
    /// from it, whatever the local clock does. A time of Unspecified kind is read in the given zone.
    /// </summary>
    public class CustomClock
    {
        private readonly DateTime _startUtc;
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public CustomClock(DateTime time, TimeZoneInfo zone)
        {
            _startUtc = time.Kind == DateTimeKind.Unspecified
                ? TimeZoneInfo.ConvertTimeToUtc(time, zone)
                : time.ToUniversalTime();
        }

        public DateTime UtcNow => _startUtc + _stopwatch.Elapsed;
    }
}
