/*
 * Plain holder for a worker's profile data; roleid is a string here, while the Worker entity
 * stores it as an int.
 */
namespace CRUDpr.Class
{
    public class InfoWorkerClass
    {
        public int id { get; set; }
        public string lastname { get; set; }
        public string firstname { get; set; }
        public string patronymic { get; set; }
        public string roleid { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
    }
}
