/*
 * Model for the nutrition page, with the entries and catalogue foods shown on the overview, a
 * History list and the IsHistory flag.
 */
using System.Collections.Generic;
using HealthMonitor.Models.Nutrition;

namespace HealthMonitor.ViewModels.Nutrition
{
    public class NutritionViewModel
    {
        public bool IsHistory { get; set; }
        public List<NutritionHistoryItem> NutritionHistory { get; set; }
        public List<Food> Meals { get; set; }
        public List<NutritionHistoryItem> History { get; set; }
    }
}
