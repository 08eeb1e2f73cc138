/*
 * Entity Framework Core context that joins the ASP.NET Core Identity tables for User with three
 * app tables: diagnostics readings, logged nutrition entries and the food catalogue. Program
 * registers it against SQLite. The tests query these same DbSets directly to seed rows and check
 * results.
 */
using HealthMonitor.Models.Diagnostics;
using HealthMonitor.Models.Identity;
using HealthMonitor.Models.Nutrition;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace HealthMonitor.Models
{
    public class ApplicationDbContext : IdentityDbContext<User>
    {
        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) : base(options)
        {
        }

        public DbSet<DiagnosticsHistoryItem> DiagnosticsHistory { get; set; }
        public DbSet<NutritionHistoryItem> NutritionHistory { get; set; }
        /// <summary>
        /// Named Meals but holds Food rows, both the seeded catalogue and user suggestions.
        /// </summary>
        public DbSet<Food> Meals { get; set; }

        /// <summary>
        /// HasData needs explicit keys, so the five seed foods always get FoodID 1 to 5;
        /// NutritionTests relies on ID 4 being Banana and on five foods being offered.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder builder)
        {
            // Must run first: it maps the Identity tables and their keys, and model building fails
            // without it.
            base.OnModelCreating(builder);

            // Per 100 g
            builder.Entity<Food>().HasData(
                new Food { FoodID = 1, Name = "Rolled oats", Protein = 13.2, Carbohydrates = 67.7, Sugars = 1, Fats = 6.5, SaturatedFats = 1.1, Fiber = 10.1, CalorieIntake = 379, IsAuthorized = true },
                new Food { FoodID = 2, Name = "Chicken breast, cooked", Protein = 31, Carbohydrates = 0, Sugars = 0, Fats = 3.6, SaturatedFats = 1, Fiber = 0, CalorieIntake = 165, IsAuthorized = true },
                new Food { FoodID = 3, Name = "White rice, cooked", Protein = 2.7, Carbohydrates = 28.2, Sugars = 0.1, Fats = 0.3, SaturatedFats = 0.1, Fiber = 0.4, CalorieIntake = 130, IsAuthorized = true },
                new Food { FoodID = 4, Name = "Banana", Protein = 1.1, Carbohydrates = 22.8, Sugars = 12.2, Fats = 0.3, SaturatedFats = 0.1, Fiber = 2.6, CalorieIntake = 89, IsAuthorized = true },
                new Food { FoodID = 5, Name = "Boiled egg", Protein = 12.6, Carbohydrates = 1.1, Sugars = 1.1, Fats = 10.6, SaturatedFats = 3.3, Fiber = 0, CalorieIntake = 155, IsAuthorized = true });
        }
    }
}
