/*
 * Integration tests for the dashboard: the sign-in redirect, the list and chart of today's food,
 * and the JSON behind the weight and nutrition charts. Each test registers fresh users and seeds
 * rows through AppFactory.Db. The class shares one database, and tests don't see each other's
 * data.
 */
using System;
using System.Linq;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using HealthMonitor.Models.Diagnostics;
using HealthMonitor.Models.Nutrition;
using Xunit;

namespace HealthMonitor.Tests
{
    public class DashboardTests : IClassFixture<AppFactory>
    {
        private readonly AppFactory _factory;

        public DashboardTests(AppFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Every entry weighs 200 g and is named after its protein, so protein 10 gives "Food 10";
        /// this lets page text tell the entries apart.
        /// </summary>
        private static NutritionHistoryItem Food(string userID, DateTime date, double protein, double carbohydrates, double fats) =>
            new NutritionHistoryItem { UserID = userID, Name = "Food " + protein, EntryDate = date, Weight = 200, Protein = protein, Carbohydrates = carbohydrates, Fats = fats };

        [Fact]
        public async Task Dashboard_NeedsSignIn_AndShowsTodaysFood()
        {
            // The anonymous client follows the redirect, so the final request URI shows where it
            // was sent.
            var anonymous = await _factory.CreateClient().GetAsync("/");
            Assert.Contains("/Identity/Account/Login", anonymous.RequestMessage.RequestUri.ToString());

            var (client, userID) = await _factory.RegisterAsync();
            var page = await client.GetStringAsync("/");
            Assert.Contains("Nothing recorded today", page);
            // A new user has eaten nothing today, so no chart element is expected.
            Assert.DoesNotContain("nutrition-chart\"", page);

            // One entry from yesterday and one from now; only the second should be listed. "Food
            // 1," with the comma can't match "Food 10,".
            _factory.Db(db => { db.AddRange(Food(userID, DateTime.Now.AddDays(-1), 1, 1, 1), Food(userID, DateTime.Now, 10, 20, 30)); return db.SaveChanges(); });
            page = await client.GetStringAsync("/");
            Assert.Contains("Food 10, 200 g", page);
            Assert.DoesNotContain("Food 1,", page);
            Assert.Contains("nutrition-chart\"", page);
        }

        [Fact]
        public async Task GetWeightData_ReturnsThisUsersLastTenReadingsInOrder()
        {
            var (client, userID) = await _factory.RegisterAsync();
            var (_, otherID) = await _factory.RegisterAsync();
            _factory.Db(db =>
            {
                // Another user's reading with weight 999 must not appear in this user's data.
                db.Add(new DiagnosticsHistoryItem { UserID = otherID, EntryDate = DateTime.Now, Weight = 999 });
                // For i from 1 to 12 this gives twelve readings, dated from 11 days ago up to
                // today, with weights 71 to 82. The endpoint should return the last ten, 73 to 82,
                // oldest first.
                for (int i = 1; i <= 12; i++)
                    db.Add(new DiagnosticsHistoryItem { UserID = userID, EntryDate = DateTime.Now.AddDays(i - 12), Weight = 70 + i });
                return db.SaveChanges();
            });

            var data = await client.GetFromJsonAsync<JsonElement[]>("/Dashboard/GetWeightData");

            Assert.Equal(Enumerable.Range(73, 10).Select(x => (double)x), data.Select(x => x.GetProperty("b").GetDouble()));
            // The newest point's label "a" should be today's date.
            Assert.Equal(DateTime.Now.ToString("dd-MMM-yyyy"), data.Last().GetProperty("a").GetString());
        }

        [Fact]
        public async Task GetNutritionData_ReturnsTodaysPercentages()
        {
            var (client, userID) = await _factory.RegisterAsync();
            _factory.Db(db =>
            {
                // Both of today's entries weigh 200 g, so weighting keeps the ratios. Totals are
                // protein 20, carbohydrates 30 and fats 50, which sum to 100, so the expected
                // percentages equal the totals. Yesterday's 90 g of protein must be left out.
                db.Add(Food(userID, DateTime.Now, 10, 20, 30));
                db.Add(Food(userID, DateTime.Now, 10, 10, 20));
                db.Add(Food(userID, DateTime.Now.AddDays(-1), 90, 0, 0));
                return db.SaveChanges();
            });

            var data = await client.GetFromJsonAsync<JsonElement[]>("/Dashboard/GetNutritionData");

            Assert.Equal(new[] { "Protein:20", "Carbohydrates:30", "Fat:50" },
                data.Select(x => x.GetProperty("label").GetString() + ":" + x.GetProperty("value").GetInt32()));
        }
    }
}
