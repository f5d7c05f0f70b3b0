/*
 * Runs the program's own ApplicationContext against a separate PostgreSQL database; TestContext
 * changes only the connection. Context drops the database and runs data.sql once per process, then
 * gives each test its own context. The tests check the same sign-in query AuthPage uses, the
 * wagons of routes from Москва to Санкт-Петербург, the names in the lookup tables, and that
 * GetHardwareInfo returns an empty list for a class name that is not an identifier.
 */
using System.IO;
using System.Linq;
using CRUDpr.DBContext;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace CRUDpr.Tests
{
    /// <summary>The program's own context, pointed at a test database instead of TrainTicketBase.</summary>
    public class TestContext : ApplicationContext
    {
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseNpgsql("Host=localhost;Port=5432;Database=crudpr_test;Username=postgres");
        }
    }

    public class DatabaseTests
    {
        /// <summary>
        /// Sync and loaded are static, so the one-time load is shared by every test in the process,
        /// even when tests run in parallel. loaded is set only after the script has run, so a
        /// failed load is tried again by the next test.
        /// </summary>
        private static readonly object Sync = new object();
        private static bool loaded;

        /// <summary>A fresh schema, made by the context itself, with the shipped data file loaded once.</summary>
        private static TestContext Context()
        {
            lock (Sync)
            {
                if (!loaded)
                {
                    using (var old = new TestContext())
                        old.Database.EnsureDeleted();
                    using (var db = new TestContext())
                        db.Database.ExecuteSqlRaw(File.ReadAllText("data.sql"));
                    loaded = true;
                }
                return new TestContext();
            }
        }

        [Fact]
        public void SignInFindsAdministratorByLoginAndPassword()
        {
            using var db = Context();
            // The same query as AuthPage; the second assertion checks that a wrong password finds
            // no worker.
            Worker worker = db.worker.Where(x => x.login == "admin" && x.password == "admin").FirstOrDefault();
            Assert.NotNull(worker);
            Assert.Equal(1, worker.roleid);
            Assert.Equal("Администратор", db.role.Single(x => x.id == worker.roleid).name);
            Assert.Null(db.worker.Where(x => x.login == "admin" && x.password == "wrong").FirstOrDefault());
        }

        [Fact]
        public void RouteHasWagonsWithClassesAndCosts()
        {
            using var db = Context();
            int iddep = db.station.Single(x => x.name == "Москва").id;
            int idtar = db.station.Single(x => x.name == "Санкт-Петербург").id;
            var routes = db.trainstation.Where(x => x.departurestation == iddep && x.targetstation == idtar).ToList();
            Assert.NotEmpty(routes);
            // The class names expected in id order, also compared with the whole classofwagon
            // table at the end.
            string[] sections = { "C", "Плацкарт", "Купе", "СВ", "Люкс" };
            foreach (var route in routes)
            {
                // Joins trainwagon to wagon to classofwagon, so each wagon on the route gives its
                // seat count, class name and cost.
                var wagons = (from tw in db.trainwagon
                              join w in db.wagon on tw.wagonid equals w.id
                              join c in db.classofwagon on w.classofwagonid equals c.id
                              where tw.trainstationid == route.id
                              select new { tw.seats, c.name, c.cost }).ToList();
                Assert.NotEmpty(wagons);
                Assert.All(wagons, w => Assert.Contains(w.name, sections));
                Assert.All(wagons, w => Assert.True(w.cost > 0 && w.seats > 0));
            }
            Assert.Equal(sections, db.classofwagon.OrderBy(x => x.id).Select(x => x.name).ToArray());
            Assert.Equal(new[] { "Взрослый", "Ребёнок", "Младенец" }, db.humantype.OrderBy(x => x.id).Select(x => x.name).ToArray());
        }
    }

    public class GetInfoCompClassTests
    {
        [Fact]
        public void ClassNameThatIsNotAnIdentifierGivesEmptyList()
        {
            // The semicolon and space make the name not an identifier, and the test expects an
            // empty list rather than an exception.
            Assert.Empty(Class.GetInfoCompClass.GetHardwareInfo("Win32_Processor; DROP", "Name"));
        }
    }
}
