using System.Collections.Generic;

namespace Ralleza.Windows.ApiModels
{
    [System.Obsolete]
    public class User
    {
        /// <summary>
        /// Legacy user record that lists its projects.
        /// </summary>
        public long Id { get; set; }

        public virtual ICollection<Project> Projects { get; set; }

        public string AspNetUserId { get; set; }
    }
}
