/*
 * Describes one wagon: class and service names, services text, total seats, seat numbers as text,
 * and cost. Ticket printing reads only IdWagon.
 */
namespace CRUDpr.Class
{
    public class WagonTrainInfoClass
    {
        public int IdWagon { get; set; }
        public string ClassWagonName { get; set; }
        public string ClassServiceName { get; set; }
        public string Services { get; set; }
        public int SeatsAll { get; set; }
        public string NumberSeats { get; set; }
        public decimal Cost { get; set; }
    }
}
