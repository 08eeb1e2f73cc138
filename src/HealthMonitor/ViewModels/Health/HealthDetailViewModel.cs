/*
 * Edit form model: SetParameters loads a stored reading into the fields and its ID, and the
 * inherited UpdateParameters later writes the edited values back to the item.
 */
using HealthMonitor.Models.Diagnostics;
using Microsoft.AspNetCore.Mvc;

namespace HealthMonitor.ViewModels.Health
{
    public class HealthDetailViewModel : HealthCreateViewModel
    {
        /// <summary>
        /// Rendered as a hidden field so the posted form names the reading to change; the tests
        /// expect 404 when that reading belongs to another user.
        /// </summary>
        [HiddenInput]
        public int DiagnosticsHistoryID { get; set; }

        public void SetParameters(DiagnosticsHistoryItem item)
        {
            DiagnosticsHistoryID = item.DiagnosticsHistoryID;
            Weight = item.Weight;
            TimeSlept = item.TimeSlept;
            Diastolic = item.Diastolic;
            Systolic = item.Systolic;
            Pulse = item.Pulse;
            Temperature = item.Temperature;
            Bmi = item.Bmi;
            BodyFat = item.BodyFat;
            BodyMuscle = item.BodyMuscle;
        }
    }
}
