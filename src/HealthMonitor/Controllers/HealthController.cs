/*
 * Serves a signed-in user's daily health diagnostics: today's entry with its history, plus
 * creating, editing, deleting and generating sample entries. Actions that look up records filter
 * DiagnosticsHistory by both record id and the current user's id, so an id belonging to another
 * user matches nothing. Form data moves through view models: SetParameters fills the edit form
 * from an entity, while UpdateParameters and CreateModel copy posted values back before the
 * context saves. Generate fills five past days with random values and passes control on to the
 * nutrition generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Identity;
using HealthMonitor.Models;
using HealthMonitor.Models.Identity;
using HealthMonitor.ViewModels.Health;
using Microsoft.AspNetCore.Authorization;
using HealthMonitor.Models.Diagnostics;
using Microsoft.EntityFrameworkCore;

namespace HealthMonitor.Controllers
{
    public class HealthController : Controller
    {
        private readonly ApplicationDbContext _context;
        SignInManager<User> _signInManager;
        UserManager<User> _userManager;

        public HealthController(SignInManager<User> signInManager, UserManager<User> userManager, ApplicationDbContext context)
        {
            _context = context;
            _signInManager = signInManager;
            _userManager = userManager;
        }

        [Authorize]
        public async Task<IActionResult> Index(bool isHistory = false)
        {
            var vm = new HealthViewModel();
            vm.IsHistory = isHistory;
            var currentUser = await _userManager.GetUserAsync(User);
            // The match uses the calendar date of server local time. SingleOrDefault yields null
            // when no entry exists for today and throws if more than one does, so at most one
            // entry per user per day is expected.
            vm.Diagnostics = _context.DiagnosticsHistory.Where(x => x.EntryDate.Date == DateTime.Now.Date && x.UserID == currentUser.Id).SingleOrDefault();
            vm.History = _context.DiagnosticsHistory.Where(x => x.UserID == currentUser.Id).ToList();

            return View(vm);
        }

        [Authorize]
        public IActionResult HealthEdit(int id)
        {
            var vm = new HealthDetailViewModel();
            var userId = _userManager.GetUserId(User);

            // When the id does not exist or belongs to another user, the query yields null, and
            // that null is what SetParameters receives.
            vm.SetParameters(_context.DiagnosticsHistory.Where(x => x.DiagnosticsHistoryID == id && x.UserID == userId).SingleOrDefault());

            return View(vm);
        }

        [Authorize]
        [HttpPost]
        public async Task<IActionResult> HealthEdit(HealthDetailViewModel vm)
        {
            // An invalid post redisplays the form with the submitted values and validation
            // messages.
            if (!ModelState.IsValid)
            {
                return View(vm);
            }

            var userId = _userManager.GetUserId(User);
            // The posted id is looked up again together with the user id, so an id for another
            // user's record returns NotFound instead of being edited.
            var diag = _context.DiagnosticsHistory.Where(x => x.DiagnosticsHistoryID == vm.DiagnosticsHistoryID && x.UserID == userId).SingleOrDefault();
            if (diag == null)
            {
                return NotFound();
            }

            vm.UpdateParameters(diag);

            // Update marks the whole entity as modified before the save.
            _context.Update(diag);
            await _context.SaveChangesAsync();

            return RedirectToAction("Index");
        }

        [Authorize]
        public IActionResult HealthCreate()
        {
            var vm = new HealthCreateViewModel();

            return View(vm);
        }

        [Authorize]
        public async Task<IActionResult> Generate()
        {
            var currentUser = await _userManager.GetUserAsync(User);

            var random = new Random();
            for (int i = 0; i < 5; i++)
            {
                var diagnosticsHistoryItem = new DiagnosticsHistoryItem();

                diagnosticsHistoryItem.UserID = currentUser.Id;
                diagnosticsHistoryItem.CreatedBy = currentUser.Id;
                diagnosticsHistoryItem.Bmi = GetRandomDouble(25, 28, random);
                diagnosticsHistoryItem.BodyFat = GetRandomDouble(18, 20, random);
                diagnosticsHistoryItem.BodyMuscle = GetRandomDouble(20, 22, random);
                // Offsets start one day back, so the five entries cover yesterday through five
                // days ago and leave today's entry untouched.
                diagnosticsHistoryItem.EntryDate = DateTime.Now.AddDays(-1 - i);
                // Blood pressure and pulse are rounded again to whole numbers; for example, 82.47
                // becomes 82.
                diagnosticsHistoryItem.Diastolic = Math.Round(GetRandomDouble(80, 85, random));
                diagnosticsHistoryItem.Systolic = Math.Round(GetRandomDouble(120, 130, random));
                diagnosticsHistoryItem.Temperature = GetRandomDouble(36, 37, random);
                diagnosticsHistoryItem.TimeSlept = GetRandomDouble(6, 8, random);
                diagnosticsHistoryItem.Weight = GetRandomDouble(75, 79, random);
                diagnosticsHistoryItem.Pulse = Math.Round(GetRandomDouble(70, 85, random));

                _context.Add(diagnosticsHistoryItem);
                // Each entry is saved inside the loop, so the context saves five times.
                await _context.SaveChangesAsync();
            }

            // Control continues to the Generate action of the Nutrition controller.
            return RedirectToAction("Generate", "Nutrition");
        }

        private double GetRandomDouble(double min, double max, Random random)
        {
            // Scales NextDouble from [0,1) into [min,max) and rounds to two decimals. For example,
            // 0.5 with min 25 and max 28 gives 0.5*3+25 = 26.5. Rounding can return max itself,
            // e.g. 27.996 becomes 28.
            return Math.Round(random.NextDouble() * (max - min) + min, 2);
        }

        [Authorize]
        [HttpPost]
        public async Task<IActionResult> HealthCreate(HealthCreateViewModel vm)
        {
            if (!ModelState.IsValid)
            {
                return View(vm);
            }

            // CurrentUser is assigned before CreateModel runs and before the duplicate check reads
            // its Id.
            vm.CurrentUser = await _userManager.GetUserAsync(User);

            var diag = new DiagnosticsHistoryItem();

            vm.CreateModel(diag);

            // Check if the entry exists, delete it
            if (_context.DiagnosticsHistory.Any(x => x.UserID == vm.CurrentUser.Id && x.EntryDate.Date == DateTime.Now.Date))
            {
                // Any existing entry for today is removed and saved first, so a new submission
                // replaces it rather than adding a second entry for the same day.
                var todaysItem = _context.DiagnosticsHistory.Where(x => x.UserID == vm.CurrentUser.Id && x.EntryDate.Date == DateTime.Now.Date).SingleOrDefault();
                _context.Remove(todaysItem);
                await _context.SaveChangesAsync();
            }

            _context.Add(diag);
            await _context.SaveChangesAsync();

            return RedirectToAction("Index");
        }

        [Authorize]
        [HttpPost]
        public async Task<IActionResult> HealthDelete(int id)
        {
            var userId = _userManager.GetUserId(User);
            var diag = _context.DiagnosticsHistory.Where(x => x.DiagnosticsHistoryID == id && x.UserID == userId).SingleOrDefault();
            if (diag == null)
            {
                return NotFound();
            }

            _context.Remove(diag);
            await _context.SaveChangesAsync();

            var vm = new HealthViewModel();
            vm.IsHistory = true;
            // The view model's properties become route values, so IsHistory=true reaches Index as
            // a query value and the history view opens.
            return RedirectToAction("Index", "Health", vm);
        }
    }
}
