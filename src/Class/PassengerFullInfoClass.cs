/*
 * Carries one passenger's details for a ticket. CreateTicketDoc reads the name fields, doctype,
 * humantype, birth, phone and numberseat; numberdoc, citizenship, exemption and gender are not
 * read there.
 */
using System;

namespace CRUDpr.Class
{
    public class PassengerFullInfoClass
    {
        public int id { get; set; }
        public string humantype { get; set; }
        public string lastname { get; set; }
        public string firstname { get; set; }
        public string patronymic { get; set; }
        public DateOnly birth { get; set; }
        public string numberdoc { get; set; }
        public string citizenship { get; set; }
        public int exemption { get; set; }
        public string doctype { get; set; }
        public string gender { get; set; }
        public int numberseat { get; set; }
        public string phone { get; set; }
    }
}
