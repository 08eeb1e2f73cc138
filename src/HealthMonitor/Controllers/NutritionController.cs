/*
 * Serves the signed-in user's food log. It lists today's entries and the full history, shows or
 * deletes a single entry, and adds entries from a stored meal, from a submitted form, or as random
 * sample data. Each action finds the current user through the injected UserManager, then reads or
 * writes NutritionHistory and Meals through the shared database context and saves before
 * redirecting. New entries copy nutrient values from the chosen Food when they are created, so
 * later changes to a meal leave logged history as it was.
 */
using Microsoft.AspNetCore.Mvc;
using HealthMonitor.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using HealthMonitor.Models.Identity;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Authorization;
using HealthMonitor.ViewModels.Nutrition;
using System;
using HealthMonitor.Models.Nutrition;
using System.Collections.Generic;
using System.Linq;

namespace HealthMonitor.Controllers
{
    public class NutritionController : Controller
    {
        private readonly ApplicationDbContext _context;
        private SignInManager<User> _signInManager;
        private UserManager<User> _userManager;
        /// <summary>
        /// The context and identity managers come from dependency injection and are kept for the
        /// lifetime of the request.
        /// </summary>
        public NutritionController(ApplicationDbContext context,
            SignInManager<User> signInManager,
            UserManager<User> userManager)
        {
            this._context = context;
            this._signInManager = signInManager;
            this._userManager = userManager;
        }

        //Nutrition Overview
        [Authorize]
        public async System.Threading.Tasks.Task<IActionResult> Index(bool isHistory = false)
        {
            var nvm = new NutritionViewModel();
            nvm.IsHistory = isHistory;
            // Index needs the full User record here because its Id is used in the history filters
            // below.
            User currentUser = await _userManager.GetUserAsync(User);

            // Only entries whose date matches the server's local date count as today, so an entry
            // logged at 23:59 no longer appears after midnight.
            nvm.NutritionHistory = _context.NutritionHistory.Where(x => x.EntryDate.Date == DateTime.Now.Date && x.UserID == currentUser.Id).ToList();
            // Only meals flagged IsAuthorized are offered for selection, while History holds all
            // of the user's entries regardless of date.
            nvm.Meals = _context.Meals.Where(x => x.IsAuthorized).ToList();
            nvm.History = _context.NutritionHistory.Where(x => x.UserID == currentUser.Id).ToList();

            return View(nvm);
        }

        //Nutrition Detail
        [Authorize]
        public async System.Threading.Tasks.Task<IActionResult> NutritionDetail(int id)
        {
            var userId = _userManager.GetUserId(User);
            // The query also filters by the caller's id, so an entry that belongs to another user
            // returns NotFound exactly as a missing id would.
            var item = _context.NutritionHistory.SingleOrDefault(x => x.NutritionHistoryID == id && x.UserID == userId);
            if (item == null)
                return NotFound();
            var vm = new NutritionDetailViewModel(item);

            vm.CurrentUser = await _userManager.GetUserAsync(User);

            return View(vm);
        }

        //Nutrition Delete
        [Authorize]
        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> NutritionDelete(int id)
        {
            var userId = _userManager.GetUserId(User);
            // The same owner filter as in the detail action stops one user from deleting another
            // user's entry.
            var item = _context.NutritionHistory.SingleOrDefault(x => x.NutritionHistoryID == id && x.UserID == userId);
            if (item == null)
                return NotFound();

            _context.Remove(item);
            await _context.SaveChangesAsync();

            var vm = new NutritionViewModel();
            vm.IsHistory = true;

            // The view model is passed as route values, so IsHistory=true reaches Index as its
            // isHistory argument and the history view opens after the delete.
            return RedirectToAction("Index", "Nutrition", vm);
        }

        //Generate Random
        //Only Works when Meals have been imported
        [Authorize]
        public async System.Threading.Tasks.Task<IActionResult> Generate()
        {
            User currentUser = await _userManager.GetUserAsync(User);
            // The meal count is read once before the loop, and rnd.Next(cnt) picks an index from 0
            // to cnt-1.
            var cnt = _context.Meals.Count();
            var rnd = new Random();

            for (int i = 0; i < 5; i++)
            {
                var meals = _context.Meals.ToList();
                var randomMeal = meals[rnd.Next(cnt)];

                var newItem = new NutritionHistoryItem
                {
                    UserID = currentUser.Id,
                    Weight = rnd.Next(100, 300), //Random Weight
                    Protein = randomMeal.Protein,
                    Carbohydrates = randomMeal.Carbohydrates,
                    Sugars = randomMeal.Sugars,
                    Fats = randomMeal.Fats,
                    SaturatedFats = randomMeal.SaturatedFats,
                    Fiber = randomMeal.Fiber,
                    CalorieIntake = randomMeal.CalorieIntake,
                    CreatedBy = currentUser.Id,
                    Name = randomMeal.Name,
                    EntryDate = DateTime.Now.AddDays(-1 - i),
                };

                _context.Add(newItem);
                // Each generated entry is saved inside the loop on its own.
                await _context.SaveChangesAsync();
            }

            return RedirectToAction("Index", "Dashboard");
        }

        //Nutrition Getter
        [Authorize]
        public IActionResult NutritionCreate()
        {
            var vm = new NutritionCreateViewModel();

            return View(vm);
        }

        //Add Nutrition
        [Authorize]
        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> AddNutrition(int id, double weight)
        {
            User currentUser = await _userManager.GetUserAsync(User);
            // The posted weight is stored beside the meal's own nutrient values and is not used to
            // scale them.
            var food = _context.Meals.SingleOrDefault(x => x.FoodID == id);
            
            var newItem = new NutritionHistoryItem
            {
                UserID = currentUser.Id,
                Weight = weight,
                Protein = food.Protein,
                Carbohydrates = food.Carbohydrates,
                Sugars = food.Sugars,
                Fats = food.Fats,
                SaturatedFats = food.SaturatedFats,
                Fiber = food.Fiber,
                CalorieIntake = food.CalorieIntake,
                CreatedBy = currentUser.Id,
                Name = food.Name,
                EntryDate = DateTime.Now,
            };

            _context.Add(newItem);
            await _context.SaveChangesAsync();

            return RedirectToAction("Index");
        }

        //Nutrition Creation
        [Authorize]
        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> NutritionCreate(NutritionCreateViewModel vm)
        {
            if (!ModelState.IsValid)
            {
                // Return back with validation errors
                return View(vm);
            }
            User currentUser = await _userManager.GetUserAsync(User);

            vm.CurrentUser = currentUser;

            //Save food if is suggestion
            if (vm.IsSuggestion)
            {
                //Push to Database
                var meal = new Food();
                vm.CreateFood(meal);
                _context.Add(meal);
                await _context.SaveChangesAsync();
            }

            //Save History Item in any event
            var item = new NutritionHistoryItem();
            vm.CreateModel(item);
            _context.Add(item);
            await _context.SaveChangesAsync();
          
            return RedirectToAction("Index");
        }

    }
}
