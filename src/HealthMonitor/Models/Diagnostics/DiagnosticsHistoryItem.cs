/*
 * Defines one diagnostics record: a user's weight, sleep, blood pressure and pulse readings, plus
 * optional body measurements, keyed by an integer ID and tied to a user ID through data-annotation
 * mapping.
 */
using System;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace HealthMonitor.Models.Diagnostics
{
    public class DiagnosticsHistoryItem
    {
        [ForeignKey("User")]
        public string UserID { get; set; }

        [Key]
        public int DiagnosticsHistoryID { get; set; }

        public DateTime EntryDate { get; set; }
        /// <summary>
        /// The database computes this value and Entity Framework reads it back instead of writing
        /// it, so it stays null until loaded.
        /// </summary>
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Computed)]
        public DateTime? DateCreated { get; set; }
        public string CreatedBy { get; set; }

        public double Weight { get; set; }
        public double TimeSlept { get; set; }
        public double Diastolic { get; set; }
        public double Systolic { get; set; }
        public double Pulse { get; set; }
        public double? Temperature { get; set; }
        public double? Bmi { get; set; }
        public double? BodyFat { get; set; }
        public double? BodyMuscle { get; set; }
    }
}
