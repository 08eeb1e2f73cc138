/*
 * Integration tests for the nutrition pages. They cover the overview against the history, logging
 * a catalogue food by weight, logging a typed-in food and suggesting it, owner-only detail and
 * delete, and generating past meals. Tests share one database and use fresh users, so counts are
 * filtered by user ID.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using HealthMonitor.Models.Nutrition;
using Xunit;

namespace HealthMonitor.Tests
{
    public class NutritionTests : IClassFixture<AppFactory>
    {
        private readonly AppFactory _factory;

        public NutritionTests(AppFactory factory)
        {
            _factory = factory;
        }

        private NutritionHistoryItem[] Entries(string userID) => _factory.Db(db => db.NutritionHistory.Where(x => x.UserID == userID).ToArray());

        /// <summary>
        /// Inserts a 250 g entry with 12 g of protein, dated daysAgo days back, and returns the ID
        /// the database gave it.
        /// </summary>
        private int Add(string userID, string name, int daysAgo) => _factory.Db(db =>
        {
            var item = new NutritionHistoryItem { UserID = userID, Name = name, EntryDate = DateTime.Now.AddDays(-daysAgo), Weight = 250, Protein = 12 };
            db.Add(item);
            db.SaveChanges();
            return item.NutritionHistoryID;
        });

        [Fact]
        public async Task OverviewListsMealsAndToday_HistoryListsEarlierEntries()
        {
            var (client, userID) = await _factory.RegisterAsync();
            Add(userID, "Lentil soup", 0);
            Add(userID, "Pea soup", 2);

            var overview = await client.GetStringAsync("/Nutrition");
            // Splitting yields one more piece than there are matches, so this counts the add
            // forms. Five matches the seed foods, because suggestions from other tests are
            // unauthorized and aren't offered.
            Assert.Equal(5, overview.Split("action=\"/Nutrition/AddNutrition/").Length - 1);
            Assert.Contains("Lentil soup", overview);
            Assert.DoesNotContain("Pea soup", overview);
            var history = await client.GetStringAsync("/Nutrition?isHistory=true");
            Assert.Contains("Lentil soup", history);
            Assert.Contains("Pea soup", history);
        }

        [Fact]
        public async Task AddNutrition_RecordsTheMealWithTheWeightGiven()
        {
            var (client, userID) = await _factory.RegisterAsync();

            // Food 4 is the seeded Banana.
            await AppFactory.PostAsync(client, "/Nutrition/AddNutrition/4", "weight=150");

            var entry = Assert.Single(Entries(userID));
            // Carbohydrates stays the per-100 g 22.8 and is not scaled to the 150 g eaten.
            Assert.Equal(("Banana", 150, 22.8, DateTime.Now.Date), (entry.Name, entry.Weight, entry.Carbohydrates, entry.EntryDate.Date));
        }

        [Fact]
        public async Task NutritionCreate_RecordsTheFood_SuggestsAnUnauthorizedMeal_AndNeedsAName()
        {
            var (client, userID) = await _factory.RegisterAsync();
            const string values = "&Weight=120&Protein=2.4&Carbohydrates=34&Sugars=15&Fats=11&SaturatedFats=4&Fiber=1.6&CalorieIntake=237&IsSuggestion=true";

            var invalid = await AppFactory.PostAsync(client, "/Nutrition/NutritionCreate", "Name=" + values);
            Assert.Contains("The Name field is required.", await invalid.Content.ReadAsStringAsync());
            Assert.Empty(Entries(userID));

            // Adding the user ID makes the name unique in the shared database, so Single finds
            // exactly this food.
            var name = "Pie " + userID;
            await AppFactory.PostAsync(client, "/Nutrition/NutritionCreate", "Name=" + name + values);

            var entry = Assert.Single(Entries(userID));
            // The entry holds the posted values as given, e.g. 11 g of fat and 237 calories per
            // 100 g.
            Assert.Equal((name, 120, 11, 237), (entry.Name, entry.Weight, entry.Fats, entry.CalorieIntake));
            var food = _factory.Db(db => db.Meals.Single(x => x.Name == name));
            // The suggested food is stored unauthorized and keeps the posted per-100 g values.
            Assert.Equal((false, 34, 1.6), (food.IsAuthorized, food.Carbohydrates, food.Fiber));
            // The closing quote stops a match on a longer ID that starts with the same digits.
            Assert.DoesNotContain("/Nutrition/AddNutrition/" + food.FoodID + "\"", await client.GetStringAsync("/Nutrition"));
        }

        [Fact]
        public async Task NutritionDetail_ShowsTheEntry_AndNutritionDeleteRemovesIt()
        {
            var (client, userID) = await _factory.RegisterAsync();
            var id = Add(userID, "Lentil soup", 1);

            var page = await client.GetStringAsync("/Nutrition/NutritionDetail/" + id);
            Assert.Contains("<h1>Lentil soup</h1>", page);
            // The page should show both the weight and the per-100 g protein of the seeded entry.
            Assert.Contains("250 g", page);
            Assert.Contains("protein 12 g", page);

            var (other, _) = await _factory.RegisterAsync();
            // Another user gets 404 both when viewing and when deleting the entry.
            Assert.Equal(HttpStatusCode.NotFound, (await other.GetAsync("/Nutrition/NutritionDetail/" + id)).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await AppFactory.PostAsync(other, "/Nutrition/NutritionDelete/" + id, "")).StatusCode);
            // A GET to delete should get 405, and the entry should survive all three attempts.
            Assert.Equal(HttpStatusCode.MethodNotAllowed, (await client.GetAsync("/Nutrition/NutritionDelete/" + id)).StatusCode);
            Assert.Single(Entries(userID));

            var response = await AppFactory.PostAsync(client, "/Nutrition/NutritionDelete/" + id, "");
            Assert.EndsWith("/Nutrition?IsHistory=True", response.RequestMessage.RequestUri.ToString());
            Assert.Empty(Entries(userID));
        }

        [Fact]
        public async Task Generate_AddsFiveSeededMealsOnThePreviousDays()
        {
            var (client, userID) = await _factory.RegisterAsync();
            // Read before Generate so that each generated entry can be checked against a catalogue
            // name.
            var meals = _factory.Db(db => db.Meals.Select(x => x.Name).ToList());

            var response = await client.GetAsync("/Nutrition/Generate");

            Assert.Equal("/", response.RequestMessage.RequestUri.AbsolutePath);
            var entries = Entries(userID);
            // Five entries, one on each of the last five days, from yesterday back to five days
            // ago.
            Assert.Equal(Enumerable.Range(1, 5).Select(x => DateTime.Now.Date.AddDays(-x)), entries.Select(x => x.EntryDate.Date).OrderDescending());
            // Each generated weight lies between 100 g (inclusive) and 300 g (exclusive).
            Assert.All(entries, x => Assert.True(meals.Contains(x.Name) && x.Weight >= 100 && x.Weight < 300));
        }
    }
}
