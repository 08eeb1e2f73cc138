/*
 * Sets up the web app: it registers the SQLite-backed context and Identity, creates the database
 * at start, and then wires the middleware and routes.
 */
using HealthMonitor.Models;
using HealthMonitor.Models.Identity;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddDbContext<ApplicationDbContext>(options =>
    options.UseSqlite(builder.Configuration.GetConnectionString("DefaultConnection")));
builder.Services.AddDefaultIdentity<User>()
    .AddEntityFrameworkStores<ApplicationDbContext>();
builder.Services.AddControllersWithViews();

var app = builder.Build();

using (var scope = app.Services.CreateScope())
{
    // EnsureCreated builds the schema and the seed foods only when the database doesn't exist yet;
    // it runs no migrations and leaves an existing database unchanged.
    scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Database.EnsureCreated();
}

app.UseStaticFiles();
// Authentication has to come before authorization so the signed-in user is known when access is
// checked.
app.UseAuthentication();
app.UseAuthorization();

// With these defaults "/" resolves to Dashboard.Index.
app.MapControllerRoute("default", "{controller=Dashboard}/{action=Index}/{id?}");
app.MapRazorPages();

app.Run();

public partial class Program { }
