/*
 * Wraps one logged nutrition entry for the detail page; the entry comes in through the constructor
 * and CurrentUser is assigned afterwards.
 */
using HealthMonitor.Models.Identity;
using HealthMonitor.Models.Nutrition;

namespace HealthMonitor.ViewModels.Nutrition
{
    public class NutritionDetailViewModel
    {
        public NutritionDetailViewModel(NutritionHistoryItem nutritionHistoryItem)
        {
            NutritionHistoryItem = nutritionHistoryItem;
        }

        public NutritionHistoryItem NutritionHistoryItem { get; set; }
        public User CurrentUser { get; set; }
    }
}
