/*
 * Records one meal a user logged at a given time. It has no link to Food: the food's name and
 * per-100 g values are held in its own columns next to the grams eaten.
 */
using System;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace HealthMonitor.Models.Nutrition
{
    public class NutritionHistoryItem
    {
        [ForeignKey("User")]
        public string UserID { get; set; }

        [Key]
        public int NutritionHistoryID { get; set; }

        /// <summary>
        /// Set from local DateTime.Now when created through the view model; pages and tests compare
        /// only its Date part.
        /// </summary>
        public DateTime EntryDate { get; set; }
        public string CreatedBy { get; set; }
        public string Name { get; set; }

        // Grams eaten; the values below are per 100 g
        public double Weight { get; set; }
        public double Protein { get; set; }
        public double Carbohydrates { get; set; }
        public double Sugars { get; set; }
        public double Fats { get; set; }
        public double SaturatedFats { get; set; }
        public double Fiber { get; set; }
        public double CalorieIntake { get; set; }
    }
}
