/*
 * Entry point that builds the default generic host with web defaults and runs it until shutdown.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;

namespace NwndEntFwkWa
{
    public class Program
    {
        public static void Main(string[] args)
        {
            CreateHostBuilder(args).Build().Run();
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    // Startup supplies the service registrations and the request pipeline.
                    webBuilder.UseStartup<Startup>();
                });
    }
}
