/*
 * Model for the health page, holding a single reading, a list of readings and the IsHistory flag.
 */
using System.Collections.Generic;
using HealthMonitor.Models.Diagnostics;

namespace HealthMonitor.ViewModels.Health
{
    public class HealthViewModel
    {
        public bool IsHistory { get; set; }
        public DiagnosticsHistoryItem Diagnostics { get; set; }
        public List<DiagnosticsHistoryItem> History { get; set; }
    }
}
