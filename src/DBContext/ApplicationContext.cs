/*
 * An Entity Framework Core context over PostgreSQL through Npgsql, with one lowercase-named DbSet
 * per table, plus the entity classes it maps. The entities link through plain integer id columns,
 * such as Ticket.passportid and TrainWagon.trainstationid, with no navigation properties. Related
 * rows must therefore be joined by hand in queries. Each new context makes sure the database
 * exists before use.
 */
using System;
using Microsoft.EntityFrameworkCore;


namespace CRUDpr.DBContext
{
    public class ApplicationContext : DbContext
    {
        public DbSet<Citizenship> citizenship { get; set; }
        public DbSet<ClassOfService> classofservice { get; set; }
        public DbSet<ClassOfWagon> classofwagon { get; set; }
        public DbSet<DocumentType> documenttype { get; set; }
        public DbSet<Exemption> exemption { get; set; }
        public DbSet<HumanType> humantype { get; set; }
        public DbSet<Passport> passport { get; set; }
        public DbSet<Service> service { get; set; }
        public DbSet<Station> station { get; set; }
        public DbSet<Ticket> ticket { get; set; }
        public DbSet<Train> train { get; set; }
        public DbSet<TrainStation> trainstation { get; set; }
        public DbSet<TrainWagon> trainwagon { get; set; }
        public DbSet<Wagon> wagon { get; set; }
        public DbSet<WagonService> wagonservice { get; set; }
        public DbSet<Role> role { get; set; }
        public DbSet<Worker> worker { get; set; }
        public ApplicationContext()
        {
            // This runs for every new context. EnsureCreated creates the database and all its
            // tables only when the database is absent. It never changes an existing schema, so new
            // properties need manual table changes.
            Database.EnsureCreated();
        }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Every context uses this fixed connection: the TrainTicketBase database on the local
            // server at port 5432.
            optionsBuilder.UseNpgsql("Host=localhost;Port=5432;Database=TrainTicketBase;Username=postgres;Password=YOUR_PASSWORD");
        }
    }
    /// <summary>
    /// Each entity here has a property named id, which EF Core takes as the primary key by
    /// convention.
    /// </summary>
    public class Citizenship
    {
        public int id { get; set; }
        public string name { get; set; }
    }
    public class ClassOfService
    {
        public int id { get; set; }
        public string name { get; set; }
    }
    public class ClassOfWagon
    {
        public int id { get; set; }
        public string name { get; set; }
        public decimal cost { get; set; }
    }
    public class DocumentType
    {
        public int id { get; set; }
        public string name { get; set; }
    }
    public class Exemption
    {
        public int id { get; set; }
        public string name { get; set; }
        public int discount { get; set; }
    }
    public class HumanType
    {
        public int id { get; set; }
        public string name { get; set; }
    }
    /// <summary>
    /// humantypeid, citizenshipid and doctypeid are bare ints with no navigation property, so EF
    /// Core creates no foreign key constraints for them.
    /// </summary>
    public class Passport
    {
        public int id { get; set; }
        public int humantypeid { get; set; }
        public string lastname { get; set; }
        public string firstname { get; set; }
        public string patronymic { get; set; }
        public DateOnly birth { get; set; }
        public string gender { get; set; }
        public string number { get; set; }
        public int citizenshipid { get; set; }
        public int doctypeid { get; set; }
        public string phone { get; set; }
    }
    public class Role
    {
        public int id { get; set; }
        public string name { get; set; }
    }
    public class Service
    {
        public int id { get; set; }
        public string name { get; set; }
    }
    public class Station
    {
        public int id { get; set; }
        public string name { get; set; }
    }
    /// <summary>
    /// Ticket references a passport, a train-wagon row and a train-station row by id only; the
    /// database does not check that these rows exist.
    /// </summary>
    public class Ticket
    {
        public int id { get; set; }
        public int passportid { get; set; }
        public int trainwagonid { get; set; }
        public int seatnumber { get; set; }
        public int trainstationid { get; set; }
        public int exemption { get; set; }
        public DateOnly datego { get; set; }
        public decimal price { get; set; }
    }
    public class Train
    {
        public int id { get; set; }
        public string namecarrier { get; set; }
    }
    /// <summary>
    /// departurestation and targetstation are plain ints with no navigation property.
    /// </summary>
    public class TrainStation
    {
        public int id { get; set; }
        public int trainid { get; set; }
        public int departurestation { get; set; }
        public int targetstation { get; set; }
        public DateTimeOffset timestart { get; set; }
        public DateTimeOffset timefinish { get; set; }
        public int datecome { get; set; }
    }
    /// <summary>
    /// Each row ties a wagon to one train-station row and records its seat count for that run.
    /// </summary>
    public class TrainWagon
    {
        public int id { get; set; }
        public int trainstationid { get; set; }
        public int wagonid { get; set; }
        public int seats { get; set; }
    }
    public class Wagon
    {
        public int id { get; set; }
        public int classofserviceid { get; set; }
        public int classofwagonid { get; set; }
    }
    /// <summary>
    /// Each row links a wagon to a service with a cost, so one wagon can have several services.
    /// </summary>
    public class WagonService
    {
        public int id { get; set; }
        public int wagonid { get; set; }
        public int serviceid { get; set; }
        public decimal cost { get; set; }
    }
    public class Worker
    {
        public int id { get; set; }
        public string lastname { get; set; }
        public string firstname { get; set; }
        public string patronymic { get; set; }
        /// <summary>
        /// birth is nullable here, unlike the required DateOnly birth on Passport.
        /// </summary>
        public DateTime? birth { get; set; }
        public int roleid { get; set; }
        public string login { get; set; }
        public string password { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
    }
}
