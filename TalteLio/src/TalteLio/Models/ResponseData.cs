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
        public int UserId { get; set; }
        public string UserFirstName { get; set; }
        public string UserLastName { get; set; }
        public string QualificationShort { get; set; }
        /// <summary>
        /// ReadOn and RespondOn are non-nullable, so an unset time reads as DateTime.MinValue.
        /// </summary>
        public DateTime ReadOn { get; set; }
        public DateTime RespondOn { get; set; }
        public int Response { get; set; }
    }
}
