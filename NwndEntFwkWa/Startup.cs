using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json.Serialization;
using System.Linq;

namespace NwndEntFwkWa
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddControllersWithViews(options =>
            {
                // Inserted first so that the Newtonsoft JSON Patch formatter is tried before the
                // System.Text.Json one. It reads only JSON Patch bodies.
                options.InputFormatters.Insert(0, GetJsonPatchInputFormatter());
            }).AddJsonOptions(jsonOptions =>
            {
                // Keeps the C# property names instead of camelCase, which is the same casing that
                // JsonSerializer uses by default.
                jsonOptions.JsonSerializerOptions.PropertyNamingPolicy = null; //Use Property Names
            }).SetCompatibilityVersion(Microsoft.AspNetCore.Mvc.CompatibilityVersion.Version_3_0);

            services.AddRazorPages();
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseExceptionHandler("/Error");
                // The default HSTS value is 30 days. You may want to change this for production scenarios, see https://aka.ms/aspnetcore-hsts.
                app.UseHsts();
            }

            app.UseHttpsRedirection();
            app.UseStaticFiles();

            // Routing must run before authorization and endpoints so that authorization sees the
            // matched endpoint.
            app.UseRouting();

            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllerRoute(
                    name: "default",
                    pattern: "{controller=Home}/{action=Index}/{id?}");
                endpoints.MapRazorPages();
            });
        }

        /// <summary>
        /// Builds a separate provider with Newtonsoft only to take its JSON Patch formatter, while
        /// the app keeps System.Text.Json. First throws if no such formatter is registered.
        /// </summary>
        static Microsoft.AspNetCore.Mvc.Formatters.NewtonsoftJsonPatchInputFormatter GetJsonPatchInputFormatter()
        {
            var serviceProvider = new ServiceCollection().AddLogging().AddMvc().AddNewtonsoftJson().Services.BuildServiceProvider();

            return serviceProvider.GetRequiredService<Microsoft.Extensions.Options.IOptions<Microsoft.AspNetCore.Mvc.MvcOptions>>().Value.InputFormatters.OfType<Microsoft.AspNetCore.Mvc.Formatters.NewtonsoftJsonPatchInputFormatter>().First();
        }
    }
}
