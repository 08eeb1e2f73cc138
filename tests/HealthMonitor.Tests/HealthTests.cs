/*
 * Integration tests for the diagnostics pages. They cover one reading per day with an empty weight
 * rejected, owner-only editing and deleting, the today view against the history view, and
 * generating sample data. Each test uses a newly registered user and checks the stored rows
 * through AppFactory.Db.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using HealthMonitor.Models.Diagnostics;
using Xunit;

namespace HealthMonitor.Tests
{
    public class HealthTests : IClassFixture<AppFactory>
    {
        /// <summary>
        /// The body ends in "Weight=", so appending a number sets the weight and posting it
        /// unchanged sends an empty weight.
        /// </summary>
        private const string Reading = "TimeSlept=7&Diastolic=80&Systolic=120&Pulse=70&Weight=";
        private readonly AppFactory _factory;

        public HealthTests(AppFactory factory)
        {
            _factory = factory;
        }

        private DiagnosticsHistoryItem[] Readings(string userID) => _factory.Db(db => db.DiagnosticsHistory.Where(x => x.UserID == userID).ToArray());

        [Fact]
        public async Task Record_KeepsOneReadingADay_AndRejectsAnEmptyWeight()
        {
            var (client, userID) = await _factory.RegisterAsync();
            // Two posts on one day; the second should replace the first instead of adding a row,
            // which also leaves Temperature null because the second post omits it.
            await AppFactory.PostAsync(client, "/Health/HealthCreate", Reading + "80&Temperature=36.6");
            await AppFactory.PostAsync(client, "/Health/HealthCreate", Reading + "81&Bmi=24");

            // The empty weight should bring the form back with a validation message for Weight and
            // store nothing.
            var invalid = await AppFactory.PostAsync(client, "/Health/HealthCreate", Reading);
            Assert.Contains("field-validation-error\" data-valmsg-for=\"Weight\"", await invalid.Content.ReadAsStringAsync());

            var reading = Assert.Single(Readings(userID));
            // 81 and 24 come from the second post; Temperature came only with the first post and
            // is now null.
            Assert.Equal((81, 24, null), (reading.Weight, reading.Bmi, reading.Temperature));
            Assert.Equal(DateTime.Now.Date, reading.EntryDate.Date);
        }

        [Fact]
        public async Task Edit_ChangesOwnReading_AndAnswers404ForAnothers()
        {
            var (client, userID) = await _factory.RegisterAsync();
            await AppFactory.PostAsync(client, "/Health/HealthCreate", Reading + "81");
            var id = Readings(userID).Single().DiagnosticsHistoryID;
            // The edit form should show the stored weight of 81.
            Assert.Contains("name=\"Weight\" type=\"text\" value=\"81\"", await client.GetStringAsync("/Health/HealthEdit/" + id));

            var (other, _) = await _factory.RegisterAsync();
            // Another user posting this reading's ID should get 404 and change nothing.
            var foreign = await AppFactory.PostAsync(other, "/Health/HealthEdit", Reading + "60&DiagnosticsHistoryID=" + id);
            Assert.Equal(HttpStatusCode.NotFound, foreign.StatusCode);

            await AppFactory.PostAsync(client, "/Health/HealthEdit", Reading + "79.5&DiagnosticsHistoryID=" + id);
            Assert.Equal(79.5, Readings(userID).Single().Weight);
        }

        [Fact]
        public async Task Delete_RemovesOwnReading_AndAnswers404ForAnothers()
        {
            var (client, userID) = await _factory.RegisterAsync();
            await AppFactory.PostAsync(client, "/Health/HealthCreate", Reading + "81");
            var id = Readings(userID).Single().DiagnosticsHistoryID;

            var (other, _) = await _factory.RegisterAsync();
            Assert.Equal(HttpStatusCode.NotFound, (await AppFactory.PostAsync(other, "/Health/HealthDelete/" + id, "")).StatusCode);
            // A GET to delete should get 405, because deleting should accept only POST.
            Assert.Equal(HttpStatusCode.MethodNotAllowed, (await client.GetAsync("/Health/HealthDelete/" + id)).StatusCode);
            Assert.Single(Readings(userID));

            var response = await AppFactory.PostAsync(client, "/Health/HealthDelete/" + id, "");
            // After deleting, the client should land on the history list.
            Assert.EndsWith("/Health?IsHistory=True", response.RequestMessage.RequestUri.ToString());
            Assert.Empty(Readings(userID));
        }

        [Fact]
        public async Task OverviewShowsToday_AndHistoryShowsEveryReading()
        {
            var (client, userID) = await _factory.RegisterAsync();
            Assert.Contains("No readings recorded today", await client.GetStringAsync("/Health"));
            // A reading three days old is seeded directly; it should appear only in the history.
            _factory.Db(db => { db.Add(new DiagnosticsHistoryItem { UserID = userID, EntryDate = DateTime.Now.AddDays(-3), Weight = 66.6 }); return db.SaveChanges(); });
            await AppFactory.PostAsync(client, "/Health/HealthCreate", Reading + "77.7");

            var overview = await client.GetStringAsync("/Health");
            Assert.Contains("<td>77.7</td>", overview);
            // The overview shows only today's readings.
            Assert.DoesNotContain("66.6", overview);
            var history = await client.GetStringAsync("/Health?isHistory=true");
            Assert.Contains("<td>77.7</td>", history);
            Assert.Contains("<td>66.6</td>", history);
        }

        [Fact]
        public async Task Generate_AddsFivePastReadingsAndMeals()
        {
            var (client, userID) = await _factory.RegisterAsync();

            var response = await client.GetAsync("/Health/Generate");

            // Generate should redirect to the dashboard at "/".
            Assert.Equal("/", response.RequestMessage.RequestUri.AbsolutePath);
            // Only readings dated before today are counted, five of them.
            Assert.Equal(5, Readings(userID).Count(x => x.EntryDate.Date < DateTime.Now.Date));
            Assert.Equal(5, _factory.Db(db => db.NutritionHistory.Count(x => x.UserID == userID && x.EntryDate.Date < DateTime.Now.Date)));
        }
    }
}
