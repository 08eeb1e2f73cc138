/*
 * Model for the dashboard page, holding the current user, diagnostics readings and the nutrition
 * entries logged today.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HealthMonitor.Models.Diagnostics;
using HealthMonitor.Models.Identity;
using HealthMonitor.Models.Nutrition;

namespace HealthMonitor.ViewModels.Dashboard
{
    public class DashboardViewModel
    {
        public DashboardViewModel(List<NutritionHistoryItem> nutritionHistory)
        {
            // Keeps only entries whose local calendar date is today, so an entry from 23:30
            // yesterday is dropped; a null list throws from Where.
            NutritionHistory = nutritionHistory.Where(x => x.EntryDate.Date == DateTime.Now.Date).ToList();
        }

        public User CurrentUser { get; set; }
        public List<NutritionHistoryItem> NutritionHistory { get; set; }
        public List<DiagnosticsHistoryItem> DiagnosticsHistory { get; set; }
        public bool HasTodaysNutrition { get; set; }
    }
}
