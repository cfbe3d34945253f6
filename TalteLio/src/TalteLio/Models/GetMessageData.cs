/*
 * Holds one received message: its id, department and group, text, location details, reference
 * number, flags, creation time and the responses given to it. It is plain data with no logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace TalteLio.Models
{
    /// <summary>
    /// Given Model from E-Mobil-Dienst. This class is used as intermediate Question/Placeholder for the Answer Response
    /// </summary>
    internal class GetMessageData
    {
        /// <summary>
        /// Public field rather than a property, and null until assigned, so code that iterates it
        /// must check for null.
        /// </summary>
        public IList<ResponseData> Responses;
        public int Id { get; set; }
        public string DepartmentName { get; set; }
        public int GroupId { get; set; }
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
        /// Non-nullable, so a message without a position reads as 0.0 here rather than as missing.
        /// </summary>
        public double LocationLat { get; set; }
        public double LocationLng { get; set; }
        public string LocationObject { get; set; }
        public string LocationObjectIdentifier { get; set; }
        public string ReferenceNumber { get; set; }
        public bool ResponseRequired { get; set; }
        public bool Information { get; set; }
        public DateTime CreatedOn { get; set; }
        public string Location { get; set; }

    }
}
