/*
 * Drives the Categories, Suppliers and Products API endpoints end to end, with one parameterised
 * test per behaviour so that every table gets the same checks. Key and NameField turn a table name
 * into its key and name columns. Each test seeds its own uniquely named rows and reads results
 * back as raw JSON elements. Expectations are counts or lists read within the same test, because
 * the shared database also holds rows left by other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace NwndEntFwkWa.Tests
{
    /// <summary>
    /// The API calls of CategoriesApi, SuppliersApi and ProductsApi over HTTPS, as the site makes them.
    /// </summary>
    [Collection("Nwnd")]
    public class ApiTests
    {
        readonly NwndFixture f;

        public ApiTests(NwndFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Derives the key column from the table name: "Categories" trims to "Categorie" and
        /// becomes "CategoryID", "Suppliers" becomes "SupplierID", and "Products" becomes
        /// "ProductID".
        /// </summary>
        static string Key(string table) => table.TrimEnd('s').Replace("Categorie", "Category") + "ID";

        /// <summary>
        /// Maps a table to its name column; any table other than Categories and Suppliers maps to
        /// ProductName.
        /// </summary>
        static string NameField(string table) => table == "Categories" ? "CategoryName" : table == "Suppliers" ? "CompanyName" : "ProductName";

        /// <summary>Inserts a row named name (with City for a supplier) and returns its key.</summary>
        async Task<int> Insert(string table, string name, string city = null)
        {
            // City is always sent, null unless given, so the same body serves all three tables.
            return await f.InsertAsync(table, Key(table), new Dictionary<string, object> { [NameField(table)] = name, ["City"] = city });
        }

        async Task<List<JsonElement>> Rows(string url) => await f.GetJsonAsync<List<JsonElement>>(f.Api, url);

        static List<string> Names(string table, List<JsonElement> rows) => rows.Select(r => r.GetProperty(NameField(table)).GetString()).ToList();

        /// <summary>
        /// Builds a one-rule AND filter with op cn on field, then URL-escapes the whole filter for
        /// the query string. field and data go into the JSON unescaped, which works for the letter,
        /// digit and underscore names Unique makes.
        /// </summary>
        static string Filters(string field, string data) =>
            Uri.EscapeDataString("{\"groupOp\":\"AND\",\"rules\":[{\"field\":\"" + field + "\",\"op\":\"cn\",\"data\":\"" + data + "\"}]}");

        [Theory]
        [InlineData("Categories")]
        [InlineData("Suppliers")]
        [InlineData("Products")]
        public async Task InsertThenReadBackByKeyAndCount(string table)
        {
            // The count is read before the insert so that the later count must be exactly one
            // higher. This holds only because no other test of the collection runs in between.
            int before = await f.GetJsonAsync<int>(f.Api, table + "Api/GetRecordCount");
            string name = NwndFixture.Unique("I");
            int id = await Insert(table, name);

            JsonElement row = await f.GetJsonAsync<JsonElement>(f.Api, table + "Api/SelectByPrimaryKey/" + id);
            Assert.Equal(name, row.GetProperty(NameField(table)).GetString());
            Assert.Equal(before + 1, await f.GetJsonAsync<int>(f.Api, table + "Api/GetRecordCount"));
        }

        [Theory]
        [InlineData("Categories")]
        [InlineData("Suppliers")]
        [InlineData("Products")]
        public async Task UpdateChangesTheRowAndKeepsItsKey(string table)
        {
            int id = await Insert(table, NwndFixture.Unique("U"));
            int count = await f.GetJsonAsync<int>(f.Api, table + "Api/GetRecordCount");
            string renamed = NwndFixture.Unique("R");

            // Only the key and name are sent. The read-back checks that the name changed and the
            // count did not, so the update rewrote the row instead of adding one.
            HttpResponseMessage response = await f.PostJsonAsync(table + "Api/Update?isForListInlineOrListCrud=True",
                new Dictionary<string, object> { [Key(table)] = id, [NameField(table)] = renamed });

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            JsonElement row = await f.GetJsonAsync<JsonElement>(f.Api, table + "Api/SelectByPrimaryKey/" + id);
            Assert.Equal(renamed, row.GetProperty(NameField(table)).GetString());
            Assert.Equal(count, await f.GetJsonAsync<int>(f.Api, table + "Api/GetRecordCount"));

            // Key 0 matches no row, so the API must answer 400 with a body that carries no stack
            // trace.
            HttpResponseMessage missing = await f.PostJsonAsync(table + "Api/Update", new Dictionary<string, object> { [Key(table)] = 0, [NameField(table)] = renamed });
            Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
            Assert.DoesNotContain("Stack Trace", await missing.Content.ReadAsStringAsync());
        }

        [Theory]
        [InlineData("Categories")]
        [InlineData("Suppliers")]
        [InlineData("Products")]
        public async Task DeleteAndDeleteMultipleRemoveExactlyTheKeysGiven(string table)
        {
            // Four rows are seeded: a goes through Delete, b and c through DeleteMultiple, and
            // kept sits in a list beside a non-numeric id.
            int a = await Insert(table, NwndFixture.Unique("D")), b = await Insert(table, NwndFixture.Unique("D"));
            int c = await Insert(table, NwndFixture.Unique("D")), kept = await Insert(table, NwndFixture.Unique("D"));

            Assert.True((await f.Api.DeleteAsync(table + "Api/Delete/" + a)).IsSuccessStatusCode);
            Assert.True((await f.Api.DeleteAsync(table + "Api/DeleteMultiple?ids=" + b + "," + c)).IsSuccessStatusCode);
            // The malformed list must be refused as a whole; the final assertion checks this by
            // finding kept still present.
            HttpResponseMessage notANumber = await f.Api.DeleteAsync(table + "Api/DeleteMultiple?ids=" + kept + ",x");
            Assert.Equal(HttpStatusCode.BadRequest, notANumber.StatusCode);
            Assert.DoesNotContain("Stack Trace", await notANumber.Content.ReadAsStringAsync());

            // A missing key answers with an empty body, not an error status, so an empty body is
            // the sign of deletion.
            foreach (int gone in new[] { a, b, c })
                Assert.Equal("", await (await f.Api.GetAsync(table + "Api/SelectByPrimaryKey/" + gone)).Content.ReadAsStringAsync());
            Assert.Equal(kept, (await f.GetJsonAsync<JsonElement>(f.Api, table + "Api/SelectByPrimaryKey/" + kept)).GetProperty(Key(table)).GetInt32());
        }

        [Theory]
        [InlineData("Categories")]
        [InlineData("Suppliers")]
        [InlineData("Products")]
        public async Task SelectSkipAndTakeSortsBothWaysAndPages(string table)
        {
            // Three extra rows ensure that page 2, at 2 rows per page, has rows to return.
            for (int i = 0; i < 3; i++) await Insert(table, NwndFixture.Unique("P"));
            string field = NameField(table), url = table + "Api/SelectSkipAndTake?sidx=" + field;

            List<string> asc = Names(table, await Rows(url + "&sord=asc&page=1&rows=1000"));
            List<string> desc = Names(table, await Rows(url + "&sord=desc&page=1&rows=1000"));
            // page=2&rows=2 skips 2 rows and takes 2, so the result must equal
            // asc.Skip(2).Take(2): the third and fourth names.
            List<string> page2 = Names(table, await Rows(url + "&sord=asc&page=2&rows=2"));

            // rows=1000 fetches the whole table. asc must therefore hold every row in ordinal
            // (code point) order, and desc must be its exact reverse.
            Assert.Equal(await f.GetJsonAsync<int>(f.Api, table + "Api/GetRecordCount"), asc.Count);
            Assert.Equal(asc.OrderBy(n => n, StringComparer.Ordinal), asc);
            Assert.Equal(Enumerable.Reverse(asc), desc);
            Assert.Equal(asc.Skip(2).Take(2), page2);
        }

        [Theory]
        [InlineData("Categories", "CategoryName")]
        [InlineData("Suppliers", "City")]
        [InlineData("Products", "ProductName")]
        public async Task FiltersAndDynamicWhereSelectOnlyMatchingRowsAndCountThem(string table, string field)
        {
            string match = NwndFixture.Unique("F");
            // Two rows match: their names begin with match and, for a supplier, City equals match.
            // The third row matches neither.
            await Insert(table, match + "a", match);
            await Insert(table, match + "b", match);
            await Insert(table, NwndFixture.Unique("G"));
            // Lower-cases the first letter of field for the dynamic-where query: "City" gives
            // "city=" + match, and "CategoryName" gives "categoryName=" + match.
            string where = char.ToLower(field[0]) + field.Substring(1) + "=" + match;

            // Filtered by contains and sorted by name descending, so match+"b" comes before
            // match+"a".
            List<JsonElement> filtered = await Rows(table + "Api/SelectSkipAndTakeWithFilters?_search=true&nd=1&rows=10&page=1&sidx=" + NameField(table) + "&sord=desc&filters=" + Filters(field, match));
            // startRowIndex counts from zero. Sorted by name, the matches are [a, b]; skipping 1
            // and taking 1 leaves only match+"b".
            List<JsonElement> paged = await Rows(table + "Api/SelectSkipAndTakeDynamicWhere?" + where + "&rows=1&startRowIndex=1&sortByExpression=" + NameField(table));
            int count = await f.GetJsonAsync<int>(f.Api, table + "Api/GetRecordCountDynamicWhere?" + where);
            List<JsonElement> all = await Rows(table + "Api/SelectAllDynamicWhere?" + where);

            Assert.Equal(new[] { match + "b", match + "a" }, Names(table, filtered));
            Assert.Equal(new[] { match + "b" }, Names(table, paged));
            Assert.Equal(2, count);
            Assert.Equal(2, all.Count);
        }

        [Theory]
        [InlineData("Categories", "Category")]
        [InlineData("Suppliers", "Supplier")]
        [InlineData("Products", "Product")]
        public async Task SelectAllWithAndWithoutSortAndTheDropDownData(string table, string singular)
        {
            await Insert(table, NwndFixture.Unique("A"));
            int count = await f.GetJsonAsync<int>(f.Api, table + "Api/GetRecordCount");

            List<string> unsorted = Names(table, await Rows(table + "Api/SelectAll"));
            // sortByExpression takes a column and a direction separated by a space, here "<name>
            // desc".
            List<string> sorted = Names(table, await Rows(table + "Api/SelectAll?sortByExpression=" + NameField(table) + " desc"));
            List<JsonElement> dropDown = await Rows(table + "Api/Select" + table + "DropDownListData");

            Assert.Equal(count, unsorted.Count);
            // SelectAll's sort is checked against current-culture order, unlike the ordinal order
            // expected from SelectSkipAndTake.
            Assert.Equal(unsorted.OrderByDescending(n => n, StringComparer.CurrentCulture), sorted);
            // The drop-down data may come in any order, so both sides are sorted before comparing.
            // singular serves only as the failure message for a non-positive key.
            Assert.Equal(unsorted.OrderBy(n => n), Names(table, dropDown).OrderBy(n => n));
            Assert.All(dropDown, r => Assert.True(r.GetProperty(Key(table)).GetInt32() > 0, singular));
        }

        [Theory]
        [InlineData("Categories")]
        [InlineData("Suppliers")]
        public async Task DeletingARowThatAProductUsesAnswers400AndDeletesNothing(string table)
        {
            int id = await Insert(table, NwndFixture.Unique("K"));
            // A product now refers to the new row through its key column, which must block
            // deleting that row.
            await f.InsertAsync("Products", "ProductID", new Dictionary<string, object> { ["ProductName"] = NwndFixture.Unique("K"), [Key(table)] = id });

            HttpResponseMessage response = await f.Api.DeleteAsync(table + "Api/Delete/" + id);

            // The refusal must be a 400 without a stack trace, and the row must still be readable
            // afterwards.
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.DoesNotContain("Stack Trace", await response.Content.ReadAsStringAsync());
            Assert.Equal(id, (await f.GetJsonAsync<JsonElement>(f.Api, table + "Api/SelectByPrimaryKey/" + id)).GetProperty(Key(table)).GetInt32());
        }

        [Theory]
        [InlineData("Category", "CategoryName")]
        [InlineData("Supplier", "CompanyName")]
        public async Task ProductsByForeignKeyCountAndPageOnlyThatKeysProducts(string owner, string groupColumn)
        {
            int id = await f.InsertAsync(owner == "Category" ? "Categories" : "Suppliers", owner + "ID",
                new Dictionary<string, object> { [groupColumn] = NwndFixture.Unique("O") });
            string p = NwndFixture.Unique("Q");
            foreach (string suffix in new[] { "a", "b", "c" })
                await f.InsertAsync("Products", "ProductID", new Dictionary<string, object> { ["ProductName"] = p + suffix, [owner + "ID"] = id });
            // A product with no owner key must be neither counted nor listed.
            await f.InsertAsync("Products", "ProductID", new Dictionary<string, object> { ["ProductName"] = p + "x" });

            int count = await f.GetJsonAsync<int>(f.Api, "ProductsApi/GetRecordCountBy" + owner + "ID/" + id);
            // The query parameter is the owner in lower case plus ID, e.g. categoryID=. Sorted
            // descending at 2 rows per page, page 1 holds p+"c" and then p+"b".
            List<string> page = Names("Products", await Rows("ProductsApi/SelectSkipAndTakeBy" + owner + "ID?" + owner.ToLower() + "ID=" + id + "&sidx=ProductName&sord=desc&page=1&rows=2"));

            Assert.Equal(3, count);
            Assert.Equal(new[] { p + "c", p + "b" }, page);
        }

        [Theory]
        [InlineData("SelectSkipAndTakeGroupedByCategoryID", "CategoryName asc, ")]
        [InlineData("SelectSkipAndTakeTotalsGroupedByCategoryID", "CategoryName asc, ")]
        [InlineData("SelectSkipAndTakeGroupedBySupplierID", "CompanyName asc, ")]
        [InlineData("SelectSkipAndTakeTotalsGroupedBySupplierID", "CompanyName asc, ")]
        public async Task GroupedCallsDropTheGroupPrefixOfTheSort(string action, string prefix)
        {
            // Ensures at least one product, so the compared pages are not empty.
            await f.InsertAsync("Products", "ProductID", new Dictionary<string, object> { ["ProductName"] = NwndFixture.Unique("W") });
            List<string> expected = Names("Products", await Rows("ProductsApi/SelectSkipAndTake?sidx=ProductName&sord=desc&page=1&rows=5"));

            // The grouped actions get the group column prefixed to the sort, e.g. "CategoryName
            // asc, ProductName". The result must match the plain ProductName desc sort, so the
            // prefix is expected to be dropped.
            List<string> grouped = Names("Products", await Rows("ProductsApi/" + action + "?sidx=" + Uri.EscapeDataString(prefix + "ProductName") + "&sord=desc&page=1&rows=5"));

            Assert.Equal(expected, grouped);
        }
    }
}
