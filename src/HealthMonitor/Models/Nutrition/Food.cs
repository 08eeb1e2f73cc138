/*
 * Catalogue food with nutrient amounts per 100 g. The tests expect rows with IsAuthorized false,
 * which are user suggestions, to be left out of the nutrition overview.
 */
using System.ComponentModel.DataAnnotations;

namespace HealthMonitor.Models.Nutrition
{
    public class Food
    {
        /// <summary>
        /// Seed rows set this key explicitly; new rows leave it 0 so the database assigns one.
        /// </summary>
        [Key]
        public int FoodID { get; set; }

        public string Name { get; set; }

        // Per 100 g
        public double Protein { get; set; }
        public double Carbohydrates { get; set; }
        public double Sugars { get; set; }
        public double Fats { get; set; }
        public double SaturatedFats { get; set; }
        public double Fiber { get; set; }
        public double CalorieIntake { get; set; }

        public bool IsAuthorized { get; set; }
    }
}
