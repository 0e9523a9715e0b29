/*
 * Exercises the Categories pages through their handlers on the in-memory site, then checks each
 * effect by reading rows back from the real API. Grid handlers are compared with the API's own
 * paging and counts. Form handlers are posted with the page's antiforgery token through the
 * fixture. Refusals by the API must surface as its error message on the page, while the row stays
 * as it was.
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
    /// The Categories pages, through their own handlers.
    /// </summary>
    [Collection("Nwnd")]
    public class CategoriesPageTests
    {
        readonly NwndFixture f;

        public CategoriesPageTests(NwndFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Description is always sent, null unless given.
        /// </summary>
        async Task<int> Insert(string name, string description = null) =>
            await f.InsertAsync("Categories", "CategoryID", new Dictionary<string, object> { ["CategoryName"] = name, ["Description"] = description });

        /// <summary>The row the API returns for id, or null when there is none.</summary>
        async Task<JsonElement?> Row(int id)
        {
            // An unknown id yields an empty body, which becomes null so that tests can assert
            // absence.
            string body = await f.Api.GetStringAsync("CategoriesApi/SelectByPrimaryKey/" + id);
            return body == "" ? null : JsonDocument.Parse(body).RootElement;
        }

        async Task<List<JsonElement>> RowsNamed(string name) =>
            await f.GetJsonAsync<List<JsonElement>>(f.Api, "CategoriesApi/SelectAllDynamicWhere?categoryName=" + name);

        /// <summary>
        /// Posts an empty form, with the handler's input carried in query. The fixture first GETs
        /// /page?query to pick up the token.
        /// </summary>
        async Task<HttpResponseMessage> Call(string page, string handler, string query) =>
            await f.PostFormAsync("/" + page + "?" + query, handler, new Dictionary<string, string>());

        /// <summary>
        /// Wraps a row as serializedData=&lt;URL-escaped JSON&gt;, the shape the list pages' Add
        /// and Update handlers take here.
        /// </summary>
        static string Serialized(Dictionary<string, string> row) => "serializedData=" + Uri.EscapeDataString(JsonSerializer.Serialize(row));

        /// <summary>
        /// Reads cell 1 of each grid row, which the assertions treat as the category name.
        /// </summary>
        static List<string> Names(JsonElement grid) => grid.GetProperty("rows").EnumerateArray().Select(r => r.GetProperty("cell")[1].GetString()).ToList();

        [Theory]
        [InlineData("Categories_ListCrud")]
        [InlineData("Categories_ListCrudRedirect")]
        [InlineData("Categories_ListInline")]
        [InlineData("Categories_ListMultipleDelete")]
        [InlineData("Categories_ListReadOnly")]
        [InlineData("Categories_ListScrollLoad")]
        public async Task GridDataSortsAndPages(string page)
        {
            string p = NwndFixture.Unique("S");
            // The rows are inserted as b, c, a, so only the handler's sort can produce c, b, a.
            foreach (string suffix in new[] { "b", "c", "a" }) await Insert(p + suffix);
            // The site's paging parameter is _page, not page as on the API.
            string url = "/" + page + "?handler=GridData&sidx=CategoryName&sord=desc&rows=";

            JsonElement all = await f.GetJsonAsync<JsonElement>(f.Site, url + "1000&_page=1");
            JsonElement page2 = await f.GetJsonAsync<JsonElement>(f.Site, url + "2&_page=2");
            int count = await f.GetJsonAsync<int>(f.Api, "CategoriesApi/GetRecordCount");

            Assert.Equal(count, all.GetProperty("records").GetInt32());
            // Other categories share the grid, so only the rows with prefix p are checked for
            // descending order.
            Assert.Equal(new[] { p + "c", p + "b", p + "a" }, Names(all).Where(n => n.StartsWith(p)));
            Assert.Equal(Names(all).Skip(2).Take(2), Names(page2));
            Assert.Equal(2, page2.GetProperty("page").GetInt32());
            // total is the page count, the ceiling of count over 2: 7 rows give (7 + 1) / 2 = 4
            // pages.
            Assert.Equal((count + 1) / 2, page2.GetProperty("total").GetInt32());
        }

        [Theory]
        [InlineData("Categories_ListCrud")]
        [InlineData("Categories_ListInline")]
        public async Task AddUpdateAndRemoveChangeTheRowTheApiReturns(string page)
        {
            string name = NwndFixture.Unique("C"), renamed = NwndFixture.Unique("R");

            Assert.True((await Call(page, "Add", Serialized(new Dictionary<string, string> { ["CategoryName"] = name, ["Description"] = "d" }))).IsSuccessStatusCode);
            // Add returns no key, so the new id is found by its unique name; Single fails if none
            // or several rows match.
            int id = Assert.Single(await RowsNamed(name)).GetProperty("CategoryID").GetInt32();
            // The id goes in the query and again as CategoryID inside serializedData.
            Assert.True((await Call(page, "Update", "id=" + id + "&" + Serialized(new Dictionary<string, string> { ["CategoryID"] = id.ToString(), ["CategoryName"] = renamed }))).IsSuccessStatusCode);
            Assert.Equal(renamed, (await Row(id)).Value.GetProperty("CategoryName").GetString());
            // A cross-site link (a GET) or a post without the page's token deletes nothing.
            await f.Site.GetAsync("/" + page + "?handler=Remove&id=" + id);
            // Without the token the post is refused with 400; Row(id) below proves the row
            // survived both attempts.
            Assert.Equal(HttpStatusCode.BadRequest, (await f.Site.PostAsync("/" + page + "?handler=Remove&id=" + id, null)).StatusCode);
            Assert.NotNull(await Row(id));
            // The same call through Call carries the token, and this one does delete.
            Assert.True((await Call(page, "Remove", "id=" + id)).IsSuccessStatusCode);

            Assert.Null(await Row(id));
        }

        [Fact]
        public async Task RemoveMultipleDeletesExactlyTheIdsGiven()
        {
            int a = await Insert(NwndFixture.Unique("M")), b = await Insert(NwndFixture.Unique("M")), kept = await Insert(NwndFixture.Unique("M"));

            // ids is a comma-separated key list; kept must survive.
            Assert.True((await Call("Categories_ListMultipleDelete", "RemoveMultiple", "ids=" + a + "," + b)).IsSuccessStatusCode);

            Assert.Null(await Row(a));
            Assert.Null(await Row(b));
            Assert.NotNull(await Row(kept));
        }

        [Theory]
        [InlineData("Categories_ListCrudRedirect")]
        [InlineData("Categories_ListForeach")]
        public async Task RemoveDeletesAFreeRowAndShowsTheApiRefusalForOneAProductUses(string page)
        {
            int free = await Insert(NwndFixture.Unique("F")), used = await Insert(NwndFixture.Unique("U"));
            await f.InsertAsync("Products", "ProductID", new Dictionary<string, object> { ["ProductName"] = NwndFixture.Unique("P"), ["CategoryID"] = used });

            // free has no products and is deleted. used is referenced by a product, so the API
            // refuses, and the page must show a non-success status together with the API's
            // BadRequest message.
            HttpResponseMessage removed = await Call(page, "Remove", "id=" + free);
            HttpResponseMessage refused = await Call(page, "Remove", "id=" + used);

            Assert.True(removed.IsSuccessStatusCode);
            Assert.Null(await Row(free));
            Assert.False(refused.IsSuccessStatusCode);
            Assert.Contains("Error Status Code: BadRequest", await refused.Content.ReadAsStringAsync());
            Assert.NotNull(await Row(used));
        }

        [Fact]
        public async Task ForeachRendersTheRowsOfThePageAskedForAndThePager()
        {
            while (await f.GetJsonAsync<int>(f.Api, "CategoriesApi/GetRecordCount") <= 15) await Insert(NwndFixture.Unique("E"));
            // The loop above ensures more than 15 rows, so page 2 of 15 exists; e.g. 16 rows give
            // Math.Ceiling(16 / 15.0) = 2 pages.
            int totalPages = (int)Math.Ceiling(await f.GetJsonAsync<int>(f.Api, "CategoriesApi/GetRecordCount") / 15.0);
            // The API's page 2 of 15 rows, in the same sort, is the reference for the rows the
            // page renders.
            List<int> expected = (await f.GetJsonAsync<List<JsonElement>>(f.Api, "CategoriesApi/SelectSkipAndTake?sidx=CategoryName&sord=desc&page=2&rows=15"))
                .Select(r => r.GetProperty("CategoryID").GetInt32()).ToList();

            // HtmlDecode turns &amp; in the link hrefs into &, so the regexes can match the query
            // strings.
            string html = WebUtility.HtmlDecode(await f.Site.GetStringAsync("/Categories_ListForeach?handler=GridData&sidx=CategoryName&sord=desc&_page=2"));

            // The first cell of each table row holds the CategoryID, and these ids must match the
            // API page in order.
            Assert.Equal(expected, Regex.Matches(html, @"<tr>\s*<td>(\d+)</td>").Select(m => int.Parse(m.Groups[1].Value)));
            // The pager lists numbered links from 1 up to at most 10, each one repeating the
            // current sort.
            Assert.Equal(Enumerable.Range(1, Math.Min(10, totalPages)).Select(n => n.ToString()),
                Regex.Matches(html, @"sidx=CategoryName&sord=desc&_page=(\d+)"">\1</a>").Select(m => m.Groups[1].Value));
            // On page 2, Previous points to page 1. The Category Name header flips the sort to
            // asc, and Description offers no sort link.
            Assert.Contains(@"sidx=CategoryName&sord=desc&_page=1"">Previous</a>", html);
            Assert.Contains(@"sidx=CategoryName&sord=asc&_page=1"">Category Name</a>", html);
            Assert.DoesNotContain("sidx=Description", html);
        }

        [Fact]
        public async Task SearchByCategoryNameReturnsOnlyMatchingRowsAndTheirTotal()
        {
            string match = NwndFixture.Unique("N");
            await Insert(match + "a");
            await Insert(match + "b");
            await Insert(NwndFixture.Unique("X"));
            // op cn is a contains rule on CategoryName for the unique match prefix.
            string filters = Uri.EscapeDataString("{\"groupOp\":\"AND\",\"rules\":[{\"field\":\"CategoryName\",\"op\":\"cn\",\"data\":\"" + match + "\"}]}");

            JsonElement grid = await f.GetJsonAsync<JsonElement>(f.Site,
                "/Categories_ListSearch?handler=GridDataWithFilters&_search=true&nd=1&rows=10&_page=1&sidx=CategoryName&sord=desc&filters=" + filters);

            // Two matches at 10 rows per page give records 2 and total pages 1.
            Assert.Equal(new[] { match + "b", match + "a" }, Names(grid));
            Assert.Equal(2, grid.GetProperty("records").GetInt32());
            Assert.Equal(1, grid.GetProperty("total").GetInt32());
        }

        [Fact]
        public async Task AddSavesTheCategoryAndGoesBackToReturnUrl()
        {
            string name = NwndFixture.Unique("A");

            // ReturnUrl is posted as a form field as well as given in the query.
            HttpResponseMessage response = await f.PostFormAsync("/Categories_Add?returnUrl=/Categories_ListCrudRedirect", "Add", new Dictionary<string, string>
            {
                ["Categories.CategoryName"] = name, ["Categories.Description"] = "added", ["ReturnUrl"] = "/Categories_ListCrudRedirect"
            });

            // The client does not follow redirects, so the 302 and its Location are visible.
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal("/Categories_ListCrudRedirect", response.Headers.Location.OriginalString);
            Assert.Equal("added", Assert.Single(await RowsNamed(name)).GetProperty("Description").GetString());
        }

        [Fact]
        public async Task AddWithAnEmptyNameShowsTheRequiredMessage()
        {
            HttpResponseMessage response = await f.PostFormAsync("/Categories_Add?returnUrl=/Categories_ListCrudRedirect", "Add", new Dictionary<string, string>
            {
                ["Categories.CategoryName"] = "", ["ReturnUrl"] = "/Categories_ListCrudRedirect"
            });

            // A validation failure re-renders the page with 200 and the Required message instead
            // of redirecting.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("The CategoryName field is required.", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task UpdateShowsTheRowThenSavesItAndGoesBackToReturnUrl()
        {
            string name = NwndFixture.Unique("V"), renamed = NwndFixture.Unique("W");
            int id = await Insert(name, "old");
            string url = "/Categories_Update?id=" + id + "&returnUrl=/Categories_ListCrudRedirect";

            // The GET shows the stored name in the form before the post changes it.
            string page = await f.Site.GetStringAsync(url);
            HttpResponseMessage response = await f.PostFormAsync(url, "Update", new Dictionary<string, string>
            {
                ["Categories.CategoryID"] = id.ToString(), ["Categories.CategoryName"] = renamed, ["Categories.Description"] = "new", ["ReturnUrl"] = "/Categories_ListCrudRedirect"
            });

            Assert.Contains("name=\"Categories.CategoryName\" value=\"" + name + "\"", page);
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal("/Categories_ListCrudRedirect", response.Headers.Location.OriginalString);
            Assert.Equal(renamed, (await Row(id)).Value.GetProperty("CategoryName").GetString());
            Assert.Equal("new", (await Row(id)).Value.GetProperty("Description").GetString());
        }

        [Fact]
        public async Task UpdateTheApiRefusesShowsItsMessageAndKeepsTheRow()
        {
            string name = NwndFixture.Unique("T");
            int id = await Insert(name);
            string url = "/Categories_Update?id=" + id + "&returnUrl=/Categories_ListCrudRedirect";

            // A 19-character name is refused by the API. The page re-renders with 200 and the
            // API's BadRequest message, and the stored name is unchanged.
            HttpResponseMessage response = await f.PostFormAsync(url, "Update", new Dictionary<string, string>
            {
                ["Categories.CategoryID"] = id.ToString(), ["Categories.CategoryName"] = "longer than fifteen", ["ReturnUrl"] = "/Categories_ListCrudRedirect"
            });

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Error Status Code: BadRequest", await response.Content.ReadAsStringAsync());
            Assert.Equal(name, (await Row(id)).Value.GetProperty("CategoryName").GetString());
        }

        [Fact]
        public async Task DetailsShowsTheRowAndLinksBack()
        {
            string name = NwndFixture.Unique("D");
            int id = await Insert(name, "shown");

            // Details renders each column in a cell and links back to returnUrl.
            string page = await f.Site.GetStringAsync("/Categories_Details?id=" + id + "&returnUrl=/Categories_ListCrudRedirect");

            Assert.Contains("<td>" + name + "</td>", page);
            Assert.Contains("<td>shown</td>", page);
            Assert.Contains("href=\"/Categories_ListCrudRedirect\"", page);
        }

        [Fact]
        public async Task UnboundPostWithANameReloadsThePage()
        {
            HttpResponseMessage response = await f.PostFormAsync("/Categories_Unbound", "Submit", new Dictionary<string, string>
            {
                ["txtCategoryID"] = "", ["Categories.CategoryName"] = "Seafood", ["Categories.Description"] = "", ["ReturnUrl"] = "/Index"
            });

            // A valid post redirects to the page itself, not to the ReturnUrl field.
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal("/Categories_Unbound", response.Headers.Location.OriginalString);
        }

        [Fact]
        public async Task UnboundPostWithAnEmptyNameShowsTheRequiredMessage()
        {
            HttpResponseMessage response = await f.PostFormAsync("/Categories_Unbound", "Submit", new Dictionary<string, string>
            {
                ["Categories.CategoryName"] = "", ["ReturnUrl"] = "/Index"
            });

            // An empty name fails validation, and the page re-renders with 200 and the Required
            // message.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("The CategoryName field is required.", await response.Content.ReadAsStringAsync());
        }
    }
}
