/*
 * Form model for a diagnostics reading. CreateModel stamps a new item with the owner and the
 * current time and then copies the measurements. UpdateParameters copies only the measurements, so
 * an edit keeps the item's owner and date.
 */
using System;
using HealthMonitor.Models.Diagnostics;
using HealthMonitor.Models.Identity;

namespace HealthMonitor.ViewModels.Health
{
    public class HealthCreateViewModel
    {
        public User CurrentUser { get; set; }

        /// <summary>
        /// MVC treats non-nullable doubles as required, so an empty Weight fails validation; the
        /// nullable values below may be left blank and are stored as null.
        /// </summary>
        public double Weight { get; set; }
        public double TimeSlept { get; set; }
        public double Diastolic { get; set; }
        public double Systolic { get; set; }
        public double Pulse { get; set; }
        public double? Temperature { get; set; }
        public double? Bmi { get; set; }
        public double? BodyFat { get; set; }
        public double? BodyMuscle { get; set; }

        public void CreateModel(DiagnosticsHistoryItem item)
        {
            // CurrentUser must be set before this call or it throws a NullReferenceException.
            item.UserID = CurrentUser.Id;
            item.CreatedBy = CurrentUser.Id;
            item.EntryDate = DateTime.Now;
            UpdateParameters(item);
        }

        public void UpdateParameters(DiagnosticsHistoryItem item)
        {
            item.Weight = Weight;
            item.TimeSlept = TimeSlept;
            item.Diastolic = Diastolic;
            item.Systolic = Systolic;
            item.Pulse = Pulse;
            item.Temperature = Temperature;
            item.Bmi = Bmi;
            item.BodyFat = BodyFat;
            item.BodyMuscle = BodyMuscle;
        }
    }
}
