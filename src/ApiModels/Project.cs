using System;
using System.Collections.Generic;
using Ralleza.Windows.ApiModels.V2;

namespace Ralleza.Windows.ApiModels
{
    /// <summary>
    /// A project as received from the server.
    /// </summary>
    public class Project
    {
        public Guid Id { get; set; }

        public long Duration { get; set; }

        public string Name { get; set; }

        public string Desc { get; set; }

        public string Status { get; set; }

        public string UserOwnerId { get; set; }

        public List<NoteClientModel> Notes { get; set; }
    }
}
