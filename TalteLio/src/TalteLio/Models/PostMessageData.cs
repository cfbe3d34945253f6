/*
 * Carries the fields of an outgoing message, matching the received shape but without id, timestamp
 * or responses, and naming the group by a string identifier instead of an int.
 */
using System.Linq;
using Newtonsoft.Json;

namespace TalteLio.Models
{
    /// <summary>
    /// Given Model from E-Mobil-Dienst. This class is used as intermediate Answer/Placeholder for the Question Response
    /// </summary>
    internal class PostMessageData
    {
        public string GroupIdentifier { get; set; }
        public string GroupPreMessageText { get; set; }
        public string Keyword { get; set; }
        public string Text { get; set; }
        public string LocationPlain { get; set; }
        public string LocationStreet { get; set; }
        public string LocationZip { get; set; }
        public string LocationCity { get; set; }
        public string LocationFloor { get; set; }
        public string LocationResidentName { get; set; }
        /// <summary>
        /// Nullable here, unlike in the received model, so an unset position stays null rather than
        /// 0.0.
        /// </summary>
        public double? LocationLat { get; set; }
        public double? LocationLng { get; set; }
        public string LocationObject { get; set; }
        public string LocationObjectIdentifier { get; set; }
        public string ReferenceNumber { get; set; }
        /// <summary>
        /// Nullable flags let a yes/no choice stay unset instead of defaulting to false.
        /// </summary>
        public bool? ResponseRequired { get; set; }
        public bool? Information { get; set; }

    }
}
