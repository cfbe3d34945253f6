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
        /// One entry per recipient reply. It stays null until assigned, because no initializer is
        /// given.
        /// </summary>
        private IList<ResponseData> Responses;
        private int Id { get; set; }
        private string DepartmentName { get; set; }
        private int GroupId { get; set; }
        private string GroupPreMessageText { get; set; }
        private string Keyword { get; set; }
        private string Text { get; set; }
        private string LocationPlain { get; set; }
        private string LocationStreet { get; set; }
        private string LocationZip { get; set; }
        private string LocationCity { get; set; }
        private string LocationFloor { get; set; }
        private string LocationResidentName { get; set; }
        /// <summary>
        /// LocationLat and LocationLng are non-nullable here, unlike in PostMessageData, so a
        /// missing coordinate reads as 0.
        /// </summary>
        private double LocationLat { get; set; }
        private double LocationLng { get; set; }
        private string LocationObject { get; set; }
        private string LocationObjectIdentifier { get; set; }
        private string ReferenceNumber { get; set; }
        private bool ResponseRequired { get; set; }
        private bool Information { get; set; }
        /// <summary>
        /// An unset value is DateTime.MinValue, never null.
        /// </summary>
        private DateTime CreatedOn { get; set; }
        private string Location { get; set; }

    }
}
