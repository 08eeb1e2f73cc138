/*
 * Form model for logging a food that is typed in by hand. CreateModel fills a NutritionHistoryItem
 * for the current user, dated now. CreateFood copies the same per-100 g values into a Food
 * catalogue row. The tests expect that row to exist after a post with IsSuggestion=true.
 */
using System;
using System.ComponentModel.DataAnnotations;
using HealthMonitor.Models.Identity;
using HealthMonitor.Models.Nutrition;

namespace HealthMonitor.ViewModels.Nutrition
{
    public class NutritionCreateViewModel
    {
        public User CurrentUser { get; set; }

        /// <summary>
        /// An empty Name fails validation with "The Name field is required." and nothing is stored.
        /// </summary>
        [Required]
        public string Name { get; set; }
        /// <summary>
        /// Grams eaten; being a non-nullable double, it is implicitly required by MVC validation.
        /// </summary>
        public double Weight { get; set; }

        // Per 100 g
        public double Protein { get; set; }
        public double Carbohydrates { get; set; }
        public double Sugars { get; set; }
        public double Fats { get; set; }
        public double SaturatedFats { get; set; }
        public double Fiber { get; set; }
        public double CalorieIntake { get; set; }

        [Display(Name = "Suggest as a meal")]
        public bool IsSuggestion { get; set; }

        // The new food stays unauthorized until it is approved
        public void CreateFood(Food food)
        {
            // FoodID and IsAuthorized are not set, so a new Food keeps key 0 for the database to
            // assign and stays false.
            food.Name = Name;
            food.Protein = Protein;
            food.Carbohydrates = Carbohydrates;
            food.Sugars = Sugars;
            food.Fats = Fats;
            food.SaturatedFats = SaturatedFats;
            food.Fiber = Fiber;
            food.CalorieIntake = CalorieIntake;
        }

        public void CreateModel(NutritionHistoryItem item)
        {
            // CurrentUser must be set first or this throws a NullReferenceException.
            item.UserID = CurrentUser.Id;
            item.CreatedBy = CurrentUser.Id;
            // Local time, matching the Date comparisons used on the dashboard and in the tests.
            item.EntryDate = DateTime.Now;
            item.Name = Name;
            item.Weight = Weight;
            item.Protein = Protein;
            item.Carbohydrates = Carbohydrates;
            item.Sugars = Sugars;
            item.Fats = Fats;
            item.SaturatedFats = SaturatedFats;
            item.Fiber = Fiber;
            item.CalorieIntake = CalorieIntake;
        }
    }
}
