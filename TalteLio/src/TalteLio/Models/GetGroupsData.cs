using System.Collections.Generic;

namespace TalteLio.Models
{
    /// <summary>
    /// The groups request's answer: a JSON array of groups.
    /// </summary>
    internal class GetGroupsData : List<GetGroupData>
    {
    }
}
