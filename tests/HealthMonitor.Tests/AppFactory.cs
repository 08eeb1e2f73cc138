/*
 * WebApplicationFactory runs Program in memory. Each factory host points at its own SQLite file,
 * so test classes using one fixture each don't share data. RegisterAsync goes through the Identity
 * register page to produce a signed-in client. PostAsync sends raw form bodies, and Db runs a
 * query on a fresh context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using HealthMonitor.Models;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace HealthMonitor.Tests
{
    // The real app on a temporary SQLite file
    public class AppFactory : WebApplicationFactory<Program>
    {
        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // Overrides the DefaultConnection that Program reads. The GUID file name keeps hosts
            // apart, and EnsureCreated creates the file at startup.
            builder.UseSetting("ConnectionStrings:DefaultConnection", "Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"));
        }

        // Registers a new user through the Identity UI; the client stays signed in
        public async Task<(HttpClient Client, string UserID)> RegisterAsync()
        {
            var client = CreateClient();
            // A GUID-based email can't collide with an account that already exists in the shared
            // database.
            var email = Guid.NewGuid().ToString("N") + "@example.com";
            var page = await client.GetStringAsync("/Identity/Account/Register");
            // The register POST needs the antiforgery token from the form; if the pattern doesn't
            // match, Groups[1].Value is empty and the POST fails.
            var token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            var response = await client.PostAsync("/Identity/Account/Register", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["Input.Email"] = email,
                ["Input.Password"] = "Secret1!",
                ["Input.ConfirmPassword"] = "Secret1!",
                ["__RequestVerificationToken"] = token,
            }));
            // Throws on any non-success status, so a failed registration stops the test here.
            response.EnsureSuccessStatusCode();
            // The user's Id isn't in the response, so it is read back by the unique email.
            return (client, Db(db => db.Users.Single(x => x.Email == email).Id));
        }

        /// <summary>
        /// The body is sent exactly as written, so callers build the keys, values and any escaping
        /// themselves.
        /// </summary>
        public static Task<HttpResponseMessage> PostAsync(HttpClient client, string url, string form) =>
            client.PostAsync(url, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded"));

        public T Db<T>(Func<ApplicationDbContext, T> query)
        {
            // The scope disposes the context once the query returns, so the query must materialise
            // its result (Single, ToArray); a deferred IQueryable would later run against a
            // disposed context.
            using var scope = Services.CreateScope();
            return query(scope.ServiceProvider.GetRequiredService<ApplicationDbContext>());
        }
    }
}
