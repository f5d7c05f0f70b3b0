/*
 * Holds one train run's schedule and route plus wagon class, seat count and cost. CreateTicketDoc
 * prints IdTrain and the six time, date and station fields.
 */
using System;

namespace CRUDpr.Class
{
    public class TrainPathInfoClass
    {
        public int IdTrain { get; set; }
        public TimeOnly TimeGo { get; set; }
        public TimeOnly TimeCome { get; set; }
        public DateOnly DateGo { get; set; }
        public DateOnly DateCome { get; set; }
        public string StationStart { get; set; }
        public string StationOver { get; set; }
        public string ClassWagonName { get; set; }
        public int Seats { get; set; }
        public decimal Cost { get; set; }
    }
}
