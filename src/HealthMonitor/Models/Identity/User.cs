/*
 * Extends the ASP.NET Core Identity user account with first name, last name and birthdate
 * properties, with display names that label the two name fields.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;

namespace HealthMonitor.Models.Identity
{
    public class User : IdentityUser
    {
        [Display(Name = "Fisrt name")]
        public string FirstName { get; set; }

        [Display(Name = "Last name")]
        public string LastName { get; set; }

        public DateTime Birthdate { get; set; }
    }
}
