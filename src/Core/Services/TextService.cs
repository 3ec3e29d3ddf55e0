using System;

namespace Ralleza.Windows.Core.Services
{
    /// <summary>
    /// Time labels as hh:mm:ss, where the hours run on past 24 (for example 26:05:00).
    /// </summary>
    public static class TextService
    {
        public static string GetTotalTimeLabel(TimeSpan time)
        {
            return GetLabel(time);
        }

        public static string GetProjectTimeLabel(TimeSpan time)
        {
            return GetLabel(time);
        }

        public static string GetNoteTimeLabel(TimeSpan time)
        {
            return GetLabel(time);
        }

        private static string GetLabel(TimeSpan time)
        {
            return $"{(int)time.TotalHours:00}:{time.Minutes:00}:{time.Seconds:00}";
        }
    }
}
