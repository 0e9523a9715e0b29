/*
 * Drives each Suppliers page through its own handlers and checks the result against the Suppliers
 * API. The pages covered are the JSON grids, the dialog and inline add, update and remove,
 * multiple delete, the server-rendered foreach list with its sort links and pager, search, and the
 * Add, Update, Details and Unbound forms. Every test inserts suppliers under unique names and then
 * finds them again by key or by name through the API. Handlers are called as form posts or page
 * GETs through the fixture. Reads go through the API client, so each check sees what the database
 * holds and not what the page showed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace NwndEntFwkWa.Tests
{
    /// <summary>
    /// The Suppliers pages through their own handlers: grids, dialog and inline editing, multiple delete,
    /// the server-made list, search, and the Add, Update, Details and Unbound forms.
    /// </summary>
    [Collection("Nwnd")]
    public class SuppliersPageTests
    {
        /// <summary>
        /// The page the Add, Update and Details forms must send the user back to, passed both in
        /// the query and as the posted ReturnUrl.
        /// </summary>
        const string ReturnUrl = "/Suppliers_ListCrudRedirect";
        readonly NwndFixture f;

        public SuppliersPageTests(NwndFixture fixture)
        {
            f = fixture;
        }

        async Task<int> Insert(string name, string city = null)
        {
            // A null city is passed through as is, so suppliers inserted without a city hold no
            // City value.
            return await f.InsertAsync("Suppliers", "SupplierID", new Dictionary<string, object> { ["CompanyName"] = name, ["City"] = city });
        }

        /// <summary>The supplier as the API returns it, or null when it is gone.</summary>
        async Task<JsonElement?> Supplier(int id)
        {
            string body = await f.Api.GetStringAsync("SuppliersApi/SelectByPrimaryKey/" + id);
            // The API answers a missing key with an empty body, which is mapped to null so tests
            // can assert a row is gone.
            return body == "" ? null : JsonSerializer.Deserialize<JsonElement>(body);
        }

        async Task<int> Count() => await f.GetJsonAsync<int>(f.Api, "SuppliersApi/GetRecordCount");

        /// <summary>The ids of the newest supplier named name (the Add handlers return no key).</summary>
        async Task<List<int>> IdsNamed(string name)
        {
            // Returns every supplier whose CompanyName matches, and the unique names let callers
            // expect exactly one.
            List<JsonElement> rows = await f.GetJsonAsync<List<JsonElement>>(f.Api, "SuppliersApi/SelectAllDynamicWhere?companyName=" + name);
            return rows.Select(r => r.GetProperty("SupplierID").GetInt32()).ToList();
        }

        async Task<HttpResponseMessage> Call(string page, string handler, string query)
        {
            // Handler arguments travel in the query string while the posted form itself is empty.
            return await f.PostFormAsync("/" + page + "?" + query, handler, new Dictionary<string, string>());
        }

        /// <summary>
        /// The grids post the edited row as JSON in a serializedData field, so the model is
        /// serialized and URL-escaped into that query part.
        /// </summary>
        static string Serialized(object model) => "serializedData=" + Uri.EscapeDataString(JsonSerializer.Serialize(model));

        [Theory]
        [InlineData("Suppliers_ListCrud")]
        [InlineData("Suppliers_ListCrudRedirect")]
        [InlineData("Suppliers_ListInline")]
        [InlineData("Suppliers_ListMultipleDelete")]
        [InlineData("Suppliers_ListReadOnly")]
        [InlineData("Suppliers_ListScrollLoad")]
        public async Task GridDataWritesTheSortedPageInData(string page)
        {
            string name = NwndFixture.Unique("G");
            // The two names differ only in their last letter, so CompanyName descending must put b
            // somewhere before a.
            int a = await Insert(name + "a"), b = await Insert(name + "b");
            string sort = "sidx=CompanyName&sord=desc";

            JsonElement all = await f.GetJsonAsync<JsonElement>(f.Site, "/" + page + "?handler=GridData&" + sort + "&_page=1&rows=1000");
            JsonElement second = await f.GetJsonAsync<JsonElement>(f.Site, "/" + page + "?handler=GridData&" + sort + "&_page=2&rows=2");
            // The API's own page 2 of two rows, sorted the same way, is the reference for the
            // grid's second page.
            List<JsonElement> api = await f.GetJsonAsync<List<JsonElement>>(f.Api, "SuppliersApi/SelectSkipAndTake?" + sort + "&page=2&rows=2");

            List<int> ids = all.GetProperty("rows").EnumerateArray().Select(r => r.GetProperty("id").GetInt32()).ToList();
            Assert.Equal(await Count(), all.GetProperty("records").GetInt32());
            Assert.Equal(ids.Count, all.GetProperty("records").GetInt32());
            // The upper bound is a's index minus one, so b must come strictly earlier; if b were
            // missing its index would be -1 and fail the range.
            Assert.InRange(ids.IndexOf(b), 0, ids.IndexOf(a) - 1);
            JsonElement row = all.GetProperty("rows")[ids.IndexOf(a)].GetProperty("data");
            Assert.Equal(new[] { a.ToString(), name + "a" }, new[] { row[0].GetString(), row[1].GetString() });
            // On these pages each row carries its values in a "data" array of 12 entries, key
            // first as a string and company name second.
            Assert.Equal(12, row.GetArrayLength());

            Assert.Equal(2, second.GetProperty("page").GetInt32());
            // With two rows a page the total is the row count halved and rounded up, for example
            // 31 suppliers giving 16 pages.
            Assert.Equal((int)Math.Ceiling(ids.Count / 2.0), second.GetProperty("total").GetInt32());
            Assert.Equal(api.Select(r => r.GetProperty("SupplierID").GetInt32()), second.GetProperty("rows").EnumerateArray().Select(r => r.GetProperty("id").GetInt32()));
        }

        [Theory]
        [InlineData("Suppliers_ListCrud")]
        [InlineData("Suppliers_ListInline")]
        public async Task AddUpdateAndRemoveChangeTheRowTheApiReturns(string page)
        {
            string name = NwndFixture.Unique("C");
            HttpResponseMessage added = await Call(page, "Add", Serialized(new { CompanyName = name, City = "Lyon" }));
            Assert.Equal(HttpStatusCode.OK, added.StatusCode);
            // The Add handler returns no key, so the new row is found again by its unique name.
            int id = Assert.Single(await IdsNamed(name));
            int count = await Count();

            // The grids send every value as a string, the key too.
            HttpResponseMessage updated = await Call(page, "Update", "id=" + id + "&" + Serialized(new { SupplierID = id.ToString(), CompanyName = name, City = "Nantes", Region1 = "PDL" }));
            Assert.Equal(HttpStatusCode.OK, updated.StatusCode);
            JsonElement row = (await Supplier(id)).Value;
            Assert.Equal(new[] { name, "Nantes", "PDL" }, new[] { "CompanyName", "City", "Region1" }.Select(c => row.GetProperty(c).GetString()));
            // The count must not move, which shows the update changed the row and added none.
            Assert.Equal(count, await Count());

            Assert.Equal(HttpStatusCode.OK, (await Call(page, "Remove", "id=" + id)).StatusCode);
            Assert.Null(await Supplier(id));
        }

        [Fact]
        public async Task RemoveMultipleDeletesExactlyTheIdsGiven()
        {
            // The third supplier is not in the ids posted and must survive the delete.
            int a = await Insert(NwndFixture.Unique("M")), b = await Insert(NwndFixture.Unique("M")), kept = await Insert(NwndFixture.Unique("M"));

            // The ids go as one comma-separated value.
            HttpResponseMessage response = await Call("Suppliers_ListMultipleDelete", "RemoveMultiple", "ids=" + a + "," + b);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Null(await Supplier(a));
            Assert.Null(await Supplier(b));
            Assert.NotNull(await Supplier(kept));
        }

        [Fact]
        public async Task ForeachRendersThePageAskedForWithSortLinksAndPager()
        {
            while (await Count() < 31) await Insert(NwndFixture.Unique("E"));
            int pages = (int)Math.Ceiling(await Count() / 15.0);

            string html = await f.Site.GetStringAsync("/Suppliers_ListForeach?handler=GridData&sidx=CompanyName&sord=desc&_page=2");
            List<JsonElement> api = await f.GetJsonAsync<List<JsonElement>>(f.Api, "SuppliersApi/SelectSkipAndTake?sidx=CompanyName&sord=desc&page=2&rows=15");

            // The remove buttons carry each row's key, so their order on page 2 must match the
            // API's page 2 of 15 rows with the same sort.
            Assert.Equal(api.Select(r => r.GetProperty("SupplierID").GetInt32().ToString()),
                Regex.Matches(html, @"removeSupplier\((\d+)\)").Select(m => m.Groups[1].Value));
            // The sorted column's header turns the order round; HomePage is not a link.
            Assert.Contains("href=\"?handler=GridData&sidx=CompanyName&sord=asc\"", html);
            Assert.Contains("href=\"?handler=GridData&sidx=City&sord=asc\"", html);
            Assert.Contains("<th>Home Page</th>", html);
            // The pager links are HTML-encoded, so its query separators appear as &amp;.
            string pager = "?handler=GridData&amp;sidx=CompanyName&amp;sord=desc&amp;_page=";
            // The expected links are first and previous, both page 1, then the numbered pages up
            // to ten, then next (page 3) and last; with 31 suppliers that is 1, 1, 1, 2, 3, 3, 3.
            Assert.Equal(new[] { "1", "1" }.Concat(Enumerable.Range(1, Math.Min(pages, 10)).Select(p => p.ToString())).Concat(new[] { "3", pages.ToString() }),
                Regex.Matches(html, "href=\"" + Regex.Escape(pager) + @"(\d+)").Select(m => m.Groups[1].Value));
            Assert.Contains("<li class=\"active\"><a href=\"" + pager + "2\">2</a>", html);
        }

        [Fact]
        public async Task AddSavesAndGoesBackOrShowsTheRequiredMessage()
        {
            string name = NwndFixture.Unique("A");
            // An empty CompanyName must fail validation, while the city posted with it is kept in
            // the re-rendered form.
            HttpResponseMessage empty = await f.PostFormAsync("/Suppliers_Add?returnUrl=" + ReturnUrl, "Add", new Dictionary<string, string>
            {
                ["Suppliers.CompanyName"] = "", ["Suppliers.City"] = "Oslo", ["ReturnUrl"] = ReturnUrl
            });
            HttpResponseMessage saved = await f.PostFormAsync("/Suppliers_Add?returnUrl=" + ReturnUrl, "Add", new Dictionary<string, string>
            {
                ["Suppliers.CompanyName"] = name, ["Suppliers.City"] = "Oslo", ["ReturnUrl"] = ReturnUrl
            });

            Assert.Equal(HttpStatusCode.OK, empty.StatusCode);
            string html = await empty.Content.ReadAsStringAsync();
            Assert.Contains("The CompanyName field is required.", html);
            Assert.Contains("value=\"Oslo\"", html);
            Assert.Equal(HttpStatusCode.Redirect, saved.StatusCode);
            Assert.Equal(ReturnUrl, saved.Headers.Location.OriginalString);
            // The saved row is found by its unique name and must carry the posted city.
            Assert.Equal("Oslo", (await Supplier(Assert.Single(await IdsNamed(name)))).Value.GetProperty("City").GetString());
        }

        [Fact]
        public async Task UpdateChangesTheSupplierItLoadedAndGoesBack()
        {
            string name = NwndFixture.Unique("U"), renamed = NwndFixture.Unique("R");
            int id = await Insert(name, "Bergen");
            int count = await Count();
            string url = "/Suppliers_Update?id=" + id + "&returnUrl=" + ReturnUrl;

            // The GET must fill the form with the loaded supplier, including its key in the
            // Suppliers.SupplierID field the post sends back.
            string html = await f.Site.GetStringAsync(url);
            Assert.Contains("value=\"" + name + "\"", html);
            Assert.Contains("name=\"Suppliers.SupplierID\" value=\"" + id + "\"", html);
            HttpResponseMessage response = await f.PostFormAsync(url, "Update", new Dictionary<string, string>
            {
                ["Suppliers.SupplierID"] = id.ToString(), ["Suppliers.CompanyName"] = renamed, ["Suppliers.City"] = "Bergen", ["ReturnUrl"] = ReturnUrl
            });

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal(ReturnUrl, response.Headers.Location.OriginalString);
            Assert.Equal(renamed, (await Supplier(id)).Value.GetProperty("CompanyName").GetString());
            // Renaming must not add a row.
            Assert.Equal(count, await Count());
        }

        [Fact]
        public async Task DetailsShowsTheRowAndABackLink()
        {
            string name = NwndFixture.Unique("T");
            int id = await Insert(name, "Turku");

            // Details needs the key to load the row and the return URL for its back link.
            string html = await f.Site.GetStringAsync("/Suppliers_Details?id=" + id + "&returnUrl=" + ReturnUrl);

            Assert.Contains("<td>" + name + "</td>", html);
            Assert.Contains("<td>Turku</td>", html);
            Assert.Contains("href=\"" + ReturnUrl + "\"", html);
        }

        [Fact]
        public async Task UnboundReloadsOnAValidPostAndShowsTheMessageOnAnEmptyName()
        {
            // txtSupplierID may stay empty; only the company name is needed for a valid post.
            HttpResponseMessage valid = await f.PostFormAsync("/Suppliers_Unbound", "Submit", new Dictionary<string, string>
            {
                ["txtSupplierID"] = "", ["Suppliers.CompanyName"] = "Unbound", ["ReturnUrl"] = "/Index"
            });
            HttpResponseMessage empty = await f.PostFormAsync("/Suppliers_Unbound", "Submit", new Dictionary<string, string>
            {
                ["Suppliers.CompanyName"] = "", ["ReturnUrl"] = "/Index"
            });

            Assert.Equal(HttpStatusCode.Redirect, valid.StatusCode);
            Assert.Equal("/Suppliers_Unbound", valid.Headers.Location.OriginalString);
            Assert.Equal(HttpStatusCode.OK, empty.StatusCode);
            Assert.Contains("The CompanyName field is required.", await empty.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task SearchWithACityRuleReturnsOnlyThatCityAndItsTotal()
        {
            string city = NwndFixture.Unique("City");
            int a = await Insert(NwndFixture.Unique("S"), city), b = await Insert(NwndFixture.Unique("S"), city);
            await Insert(NwndFixture.Unique("S"), NwndFixture.Unique("Other"));
            // A single "cn" (contains) rule on City, matched by just the two suppliers given the
            // new unique city.
            string filters = Uri.EscapeDataString("{\"groupOp\":\"AND\",\"rules\":[{\"field\":\"City\",\"op\":\"cn\",\"data\":\"" + city + "\"}]}");

            // One row per page and the second page, sorted by key descending, leave only the
            // smaller of the two keys.
            JsonElement grid = await f.GetJsonAsync<JsonElement>(f.Site,
                "/Suppliers_ListSearch?handler=GridDataWithFilters&_search=true&nd=1&rows=1&_page=2&sidx=SupplierID&sord=desc&filters=" + filters);

            Assert.Equal(2, grid.GetProperty("records").GetInt32());
            // Two matches at one row a page give two pages.
            Assert.Equal(2, grid.GetProperty("total").GetInt32());
            JsonElement cell = Assert.Single(grid.GetProperty("rows").EnumerateArray()).GetProperty("cell");
            // Cell 0 holds the key and cell 5 the city.
            Assert.Equal(new[] { Math.Min(a, b).ToString(), city }, new[] { cell[0].GetString(), cell[5].GetString() });
        }

        [Fact]
        public async Task RemovingASupplierThatAProductUsesShowsTheRefusalAndKeepsTheRow()
        {
            int id = await Insert(NwndFixture.Unique("K"));
            // A product pointing at the supplier makes the delete refuse it.
            await f.InsertAsync("Products", "ProductID", new Dictionary<string, object> { ["ProductName"] = NwndFixture.Unique("K"), ["SupplierID"] = id });

            HttpResponseMessage response = await Call("Suppliers_ListForeach", "Remove", "id=" + id);

            Assert.False(response.IsSuccessStatusCode);
            // The refusal comes back as a failing response whose body contains "BadRequest", and
            // the supplier row is still there afterwards.
            Assert.Contains("BadRequest", await response.Content.ReadAsStringAsync());
            Assert.NotNull(await Supplier(id));
        }
    }
}
