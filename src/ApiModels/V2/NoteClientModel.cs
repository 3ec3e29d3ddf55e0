using System;

namespace Ralleza.Windows.ApiModels.V2
{
    public class NoteClientModel
    {
        public long Id { get; set; }

        /// <summary>
        /// A client-made Guid alongside Id.
        /// </summary>
        public Guid InternalId { get; set; }

        public string Message { get; set; }

        public Guid ProjectId { get; set; }

        public DateTime DateTime { get; set; }

        public double Duration { get; set; }

        public NoteType Type { get; set; }
    }
}
