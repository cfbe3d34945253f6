using System;
using System.Linq;
using Newtonsoft.Json;

namespace TalteLio.Models
{
    /// <summary>
    /// Given Model from E-Mobil-Dienst. This class is used as intermediate Answer/Placeholder for the Response
    /// </summary>
    internal class ResponseData
    {
        private int UserId { get; set; }
        private string UserFirstName { get; set; }
        private string UserLastName { get; set; }
        private string QualificationShort { get; set; }
        /// <summary>
        /// ReadOn and RespondOn are non-nullable, so an unset time reads as DateTime.MinValue.
        /// </summary>
        private DateTime ReadOn { get; set; }
        private DateTime RespondOn { get; set; }
        private int Response { get; set; }
    }
}
