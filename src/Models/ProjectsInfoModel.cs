using System.Collections.Generic;
using Ralleza.Windows.ApiModels;

namespace Ralleza.Windows.Models
{
    public class ProjectsInfoModel
    {
        public List<Project> Projects { get; set; }
    }
}
