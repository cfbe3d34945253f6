/*
 * Plain data holder for one group record: numeric ids, an identifier, name and texts, an e-mail
 * delivery flag and value, a response visibility flag, an alarm tone number and a creation time.
 */
using System;

namespace TalteLio.Models
{
    internal class GetGroupData
    {
        public int Id { get; set; }
        public int DepartmentId { get; set; }
        public string Identifier { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string PreMessageText { get; set; }
        public bool EnableEMailMessageDelivery { get; set; }
        public string EMailMessageDelivery { get; set; }
        public bool ViewResponseByEveryone { get; set; }
        public int AlarmTone { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
