/*
 * Builds the shared test environment once per collection. It points the hosts at a test database,
 * drops that database, starts the Web API host on its configured address and the site in memory,
 * and exposes a client for each. Tests use its helpers to insert rows, read JSON and post forms
 * with antiforgery tokens; any non-success answer fails the test.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Hosting;
using NwndEntFwkWaAPI.EF;
using Xunit;

namespace NwndEntFwkWa.Tests
{
    /// <summary>
    /// Recreates the test database, starts the real API on https://localhost:44380 and the site
    /// in a test server, for every test of the collection.
    /// </summary>
    public class NwndFixture : IAsyncLifetime
    {
        /// <summary>
        /// Shared by all instances and bumped with Interlocked, so Unique never repeats a number
        /// within one process; e.g. Unique("S") may give "S12_345", which is counter 12 followed by
        /// the process id modulo 1000.
        /// </summary>
        static int counter;
        IHost api;
        WebApplicationFactory<Startup> site;

        public HttpClient Api { get; private set; }
        public HttpClient Site { get; private set; }

        public async Task InitializeAsync()
        {
            // This is set before the context and hosts below are created.
            // NORTHWIND_TEST_CONNECTION, when present, overrides the built-in default.
            Environment.SetEnvironmentVariable("NORTHWIND_CONNECTION", Environment.GetEnvironmentVariable("NORTHWIND_TEST_CONNECTION")
                ?? "Host=localhost;Database=northwind_test;Username=postgres;Password=postgres");
            using (NorthwindContext context = new NorthwindContext())
                await context.Database.EnsureDeletedAsync();

            // Reuses the API's own host builder and adds only the listening URL, which is also the
            // Api client's base address.
            api = NwndEntFwkWaWebAPI.Program.CreateHostBuilder(new string[0])
                .ConfigureWebHostDefaults(web => web.UseUrls(Functions.GetWebApiBaseAddress())).Build();
            await api.StartAsync();
            Api = new HttpClient { BaseAddress = new Uri(Functions.GetWebApiBaseAddress()) };

            site = new WebApplicationFactory<Startup>();
            // AllowAutoRedirect is off so that tests see a 302 and its Location header.
            Site = site.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        }

        public async Task DisposeAsync()
        {
            site.Dispose();
            await api.StopAsync();
            api.Dispose();
        }

        /// <summary>A name no other test uses, short enough for any Northwind name column.</summary>
        public static string Unique(string prefix) => prefix + Interlocked.Increment(ref counter) + "_" + Environment.ProcessId % 1000;

        public async Task<T> GetJsonAsync<T>(HttpClient client, string url)
        {
            HttpResponseMessage response = await client.GetAsync(url);
            string body = await response.Content.ReadAsStringAsync();
            // A failing call stops the test here, reporting its URL and body, before any
            // deserializing.
            Assert.True(response.IsSuccessStatusCode, url + ": " + body);
            return JsonSerializer.Deserialize<T>(body);
        }

        public async Task<HttpResponseMessage> PostJsonAsync(string url, object model)
        {
            return await Api.PostAsync(url, new StringContent(JsonSerializer.Serialize(model), Encoding.UTF8, "application/json"));
        }

        /// <summary>Inserts a row through the API and returns the key the database gave it.</summary>
        public async Task<int> InsertAsync(string table, string keyName, object model)
        {
            HttpResponseMessage response = await PostJsonAsync(table + "Api/Insert", model);
            Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
            // The new key is taken as the highest key after the insert, which holds only while no
            // other insert runs in between.
            List<JsonElement> rows = await GetJsonAsync<List<JsonElement>>(Api, table + "Api/SelectAll?sortByExpression=" + keyName + " desc");
            return rows[0].GetProperty(keyName).GetInt32();
        }

        /// <summary>Reads the page, then posts the fields with the page's antiforgery token.</summary>
        public async Task<HttpResponseMessage> PostFormAsync(string pageUrl, string handler, Dictionary<string, string> fields)
        {
            string page = await Site.GetStringAsync(pageUrl);
            Match token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"");
            Assert.True(token.Success, "no antiforgery token on " + pageUrl);
            // Copies fields so that the caller's dictionary is not changed.
            Dictionary<string, string> form = new Dictionary<string, string>(fields) { ["__RequestVerificationToken"] = token.Groups[1].Value };
            // e.g. "/Categories_Add?returnUrl=/x" with handler Add becomes
            // "/Categories_Add?returnUrl=/x&handler=Add".
            string url = pageUrl + (pageUrl.Contains("?") ? "&" : "?") + "handler=" + handler;
            return await Site.PostAsync(url, new FormUrlEncodedContent(form));
        }
    }

    /// <summary>
    /// Every class marked [Collection("Nwnd")] shares one NwndFixture, and their tests run one at a
    /// time.
    /// </summary>
    [CollectionDefinition("Nwnd")]
    public class NwndCollection : ICollectionFixture<NwndFixture>
    {
    }
}
