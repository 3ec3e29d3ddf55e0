using Ralleza.Windows.ApiModels.V2;
using System;
using System.Collections.Generic;

namespace Ralleza.Windows.ApiModels
{
    public class ProjectSendView
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Desc { get; set; }

        public string Status { get; set; }

        public List<NoteClientModel> Notes { get; set; }

        /// <summary>
        /// Notes prints its list type name, not the note contents.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(Name)}: {Name}, {nameof(Id)}: {Id}, {nameof(Desc)}: {Desc}, {nameof(Status)}: {Status}, {nameof(Notes)}: {Notes}";
        }
    }
}
