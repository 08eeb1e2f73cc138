/*
 * Serves a user's health dashboard page and two JSON feeds for its charts. Each action resolves
 * the current user through UserManager and keeps only rows in ApplicationDbContext whose UserID
 * matches that user's Id. Index builds a DashboardViewModel from nutrition and diagnostics
 * history. GetWeightData returns up to ten weight points. GetNutritionData returns today's
 * protein, carbohydrate and fat shares as rounded percentages.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using HealthMonitor.Models;
using HealthMonitor.Models.Identity;
using HealthMonitor.ViewModels.Dashboard;
using System.Threading.Tasks;
using System.Linq;
using HealthMonitor.Models.Nutrition;
using HealthMonitor.Models.Diagnostics;
using System.Collections.Generic;

namespace HealthMonitor.Controllers
{
    public class DashboardController : Controller
    {
        private readonly ApplicationDbContext _context;
        private SignInManager<User> _signInManager;
        private UserManager<User> _userManager;
              

        public DashboardController(SignInManager<User> signInManager,
            UserManager<User> userManager,
            ApplicationDbContext context)
        {
            _context = context;
            _userManager = userManager;
            _signInManager = signInManager;
        }


        [Authorize]
        public async Task<IActionResult> Index()
        {
            var currentUser = await _userManager.GetUserAsync(User);

            var nutritionHistory = _context.NutritionHistory.
                Where(x =>  x.UserID == currentUser.Id).ToList();

            // The view model is built from the full nutrition list; the remaining properties are
            // set afterwards on the same instance.
            var dashboardViewModel = new DashboardViewModel(nutritionHistory);
            dashboardViewModel.CurrentUser = currentUser;
            dashboardViewModel.DiagnosticsHistory = _context.DiagnosticsHistory.
                Where(x => x.UserID == currentUser.Id).ToList();
            dashboardViewModel.HasTodaysNutrition = dashboardViewModel.NutritionHistory.Any();

            return View(dashboardViewModel);
        }

        public async Task<IActionResult> GetWeightData()
        {
            var currentUser = await _userManager.GetUserAsync(User);

            var diagnosticsHistory = _context.DiagnosticsHistory.
                Where(x => x.UserID == currentUser.Id).ToList();

            // Reverse, Take, Reverse keeps the last ten rows while preserving the query's order.
            // With 14 rows, rows 5 to 14 are returned. With ten or fewer, the list is left as is.
            if (diagnosticsHistory.Count > 10)
                diagnosticsHistory = diagnosticsHistory.AsEnumerable().Reverse().Take(10).Reverse().ToList();

            // Each point becomes an object with a day-month-year label under a and the weight
            // under b.
            var chartData = diagnosticsHistory.Select(
                i => new
                {
                    a = i.EntryDate.ToString("dd-MMM-yyyy"),
                    b = i.Weight
                }).ToList();
            return Json(chartData);
        }

        public async Task<IActionResult> GetNutritionData()
        {
            var currentUser = await _userManager.GetUserAsync(User);

            // Only entries whose date matches the server's local date are counted.
            var nutritionHistory = _context.NutritionHistory.
                Where(x => x.UserID == currentUser.Id && x.EntryDate.Date == System.DateTime.Now.Date).ToList();
            double totalFats = 0;
            double totalProtein = 0;
            double totalCarbs = 0;
            foreach(var element in nutritionHistory)
            {
                // Each nutrient value is treated as an amount per 100 units of the entry's Weight.
                // For example, Fats 10 with Weight 200 adds 20.
                totalFats += (element.Fats / 100) * element.Weight;
                totalProtein += (element.Protein / 100) * element.Weight;
                totalCarbs += (element.Carbohydrates / 100) * element.Weight;
            }
            // The divisor is the combined amount of the three nutrients, so each percentage is a
            // share of that sum. For example, protein 30, fats 20 and carbs 50 give 30, 20 and 50
            // percent.
            double totalCalories = totalProtein + totalFats + totalCarbs;
            if (totalCalories == 0)
                totalCalories = 1; //Nothing eaten today: every share is 0

            // Each share is rounded separately, so the three can total 99 or 101. Three equal
            // thirds give 33 each.
            int proteinPercentage = (int)System.Math.Round((totalProtein / totalCalories) * 100);
            int carbPercentage = (int)System.Math.Round((totalCarbs / totalCalories) * 100);
            int fatPercentage = (int)System.Math.Round((totalFats / totalCalories) * 100);

            var chartData = new List<ChartData> {
                  new ChartData { Label = "Protein", Value= proteinPercentage},
                  new ChartData { Label = "Carbohydrates", Value= carbPercentage},
                  new ChartData { Label = "Fat", Value= fatPercentage }
            };
           
            return Json(chartData);
        }

        /// <summary>
        /// This is the shape of one pie-chart slice in the nutrition JSON.
        /// </summary>
        public class ChartData
       {
            public string Label { get; set; }
            public int Value { get; set; }
        }
    }
}
