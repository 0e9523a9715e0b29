/*
 * Drives the Products master/detail, sub-grid, totals and grouped-totals pages through their grid
 * handlers and checks the JSON rows, record counts and page totals they return. Each test first
 * inserts its own owners and products through the shared fixture under unique names. It then reads
 * one grid page and matches it against those inserts or the API's record count. The small helpers
 * map an owner kind to its table, key and name column, so every theory runs once for categories
 * and once for suppliers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace NwndEntFwkWa.Tests
{
    /// <summary>
    /// The Products master/detail, sub-grid and totals pages, through their own grid handlers.
    /// </summary>
    [Collection("Nwnd")]
    public class ProductsGridsPageTests
    {
        readonly NwndFixture f;

        public ProductsGridsPageTests(NwndFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Any owner other than "Category" maps to the Suppliers table, so the theories pass only
        /// "Category" or "Supplier".
        /// </summary>
        static string Owners(string owner) => owner == "Category" ? "Categories" : "Suppliers";

        static string OwnerName(string owner) => owner == "Category" ? "CategoryName" : "CompanyName";

        /// <summary>
        /// The key column is the owner plus "ID", so "Supplier" inserts into Suppliers with
        /// SupplierID as the key and its name in CompanyName, and the returned int is used as that
        /// owner's id.
        /// </summary>
        async Task<int> InsertOwner(string owner, string name) =>
            await f.InsertAsync(Owners(owner), owner + "ID", new Dictionary<string, object> { [OwnerName(owner)] = name });

        /// <summary>
        /// With no owner the product gets no owner key column at all; with one it sets, for
        /// example, CategoryID to ownerID.
        /// </summary>
        async Task<int> InsertProduct(string name, string owner = null, int ownerID = 0) =>
            await f.InsertAsync("Products", "ProductID", owner == null
                ? new Dictionary<string, object> { ["ProductName"] = name }
                : new Dictionary<string, object> { ["ProductName"] = name, [owner + "ID"] = ownerID });

        /// <summary>
        /// A single first page of up to 1000 rows, so later asserts can compare the row count with
        /// "records" on a test database of that size.
        /// </summary>
        async Task<JsonElement> Grid(string page, string handler, string query) =>
            await f.GetJsonAsync<JsonElement>(f.Site, "/" + page + "?handler=" + handler + "&_page=1&rows=1000&" + query);

        /// <summary>Each row as its id (written as "id" or "i") and its cells.</summary>
        static List<(int Id, string[] Cells)> Rows(JsonElement grid, string idName) => grid.GetProperty("rows").EnumerateArray()
            .Select(r => (r.GetProperty(idName).GetInt32(), r.GetProperty("cell").EnumerateArray().Select(c => c.GetString()).ToArray())).ToList();

        [Theory]
        [InlineData("Products_ListMasterDetailGridBySupplierID", "Supplier", "id")]
        [InlineData("Products_ListMasterDetailGridByCategoryID", "Category", "i")]
        [InlineData("Products_ListMasterDetailSubGridBySupplierID", "Supplier", "id")]
        [InlineData("Products_ListMasterDetailSubGridByCategoryID", "Category", "id")]
        public async Task MasterGridListsEveryOwnerWithItsKeyAsRowId(string page, string owner, string idName)
        {
            string name = NwndFixture.Unique("M");
            int id = await InsertOwner(owner, name);

            // Sorting by the owner key descending puts the owner just inserted, the one with the
            // highest key, in the first row.
            JsonElement grid = await Grid(page, "GridData", "sidx=" + owner + "ID&sord=desc");

            List<(int Id, string[] Cells)> rows = Rows(grid, idName);
            Assert.Equal((id, id.ToString()), (rows[0].Id, rows[0].Cells[0]));
            Assert.Equal(name, rows[0].Cells[1]);
            // The grid's "records" must equal the API's own count, and the next line checks that
            // every one of them came back on this page.
            Assert.Equal(await f.GetJsonAsync<int>(f.Api, Owners(owner) + "Api/GetRecordCount"), grid.GetProperty("records").GetInt32());
            Assert.Equal(rows.Count, grid.GetProperty("records").GetInt32());
        }

        [Theory]
        [InlineData("Products_ListMasterDetailGridBySupplierID", "Supplier", "id")]
        [InlineData("Products_ListMasterDetailGridByCategoryID", "Category", "i")]
        [InlineData("Products_ListMasterDetailSubGridBySupplierID", "Supplier", "id")]
        [InlineData("Products_ListMasterDetailSubGridByCategoryID", "Category", "id")]
        public async Task DetailFilterOnTheOwnerKeyListsExactlyItsProducts(string page, string owner, string idName)
        {
            int id = await InsertOwner(owner, NwndFixture.Unique("D")), other = await InsertOwner(owner, NwndFixture.Unique("E"));
            string p = NwndFixture.Unique("P");
            // Owner id gets two products and other gets one; the product inserted with no owner
            // must never match the filter either.
            int a = await InsertProduct(p + "a", owner, id), b = await InsertProduct(p + "b", owner, id);
            await InsertProduct(p + "x", owner, other);
            await InsertProduct(p + "y");
            // A filter group with one "eq" rule on the owner key, escaped into the query the way
            // the grid sends it.
            string filters = "{\"groupOp\":\"AND\",\"rules\":[{\"field\":\"" + owner + "ID\",\"op\":\"eq\",\"data\":\"" + id + "\"}]}";

            JsonElement grid = await Grid(page, "GridDataWithFilters", "_search=false&nd=1&sidx=ProductName&sord=desc&filters=" + Uri.EscapeDataString(filters));

            List<(int Id, string[] Cells)> rows = Rows(grid, idName);
            // ProductName descending puts the "b" product before the "a" one, so the ids must come
            // back as b then a.
            Assert.Equal(new[] { b, a }, rows.Select(r => r.Id));
            Assert.Equal(new[] { p + "b", p + "a" }, rows.Select(r => r.Cells[1]));
            // The owner key sits in cell 2 on the supplier pages and in cell 3 on the category
            // pages.
            Assert.All(rows, r => Assert.Equal(id.ToString(), r.Cells[owner == "Supplier" ? 2 : 3]));
            Assert.Equal(2, grid.GetProperty("records").GetInt32());
            Assert.Equal(1, grid.GetProperty("total").GetInt32());
        }

        [Fact]
        public async Task TotalsGridPagesEveryProductWithItsNumberCells()
        {
            string name = NwndFixture.Unique("T");
            // The hidden columns are sent as strings while UnitPrice is a decimal.
            await f.InsertAsync("Products", "ProductID", new Dictionary<string, object>
            {
                ["ProductName"] = name, ["UnitPrice"] = 18.5m, ["UnitsInStockHidden"] = "39", ["UnitsOnOrderHidden"] = "7", ["ReorderLevelHidden"] = "10"
            });
            int count = await f.GetJsonAsync<int>(f.Api, "ProductsApi/GetRecordCount");

            // Sorting by ProductID descending with two rows a page puts the product just inserted
            // at the top of page 1.
            JsonElement grid = await f.GetJsonAsync<JsonElement>(f.Site, "/Products_ListTotals?handler=GridDataWithTotals&sidx=ProductID&sord=desc&_page=1&rows=2");

            string[] cells = Rows(grid, "id")[0].Cells;
            Assert.Equal(name, cells[1]);
            // The price cell is parsed with the invariant culture, so "18.5" or "18.50" both
            // compare equal to 18.5m.
            Assert.Equal(18.5m, decimal.Parse(cells[5], CultureInfo.InvariantCulture));
            Assert.Equal(new[] { "39", "7", "10" }, cells.Skip(6).Take(3));
            Assert.Equal(2, Rows(grid, "id").Count);
            Assert.Equal(count, grid.GetProperty("records").GetInt32());
            // The page total is the record count divided by two and rounded up, for example 77
            // records giving (77 + 1) / 2 = 39 pages.
            Assert.Equal((count + 1) / 2, grid.GetProperty("total").GetInt32());
        }

        [Theory]
        [InlineData("Products_ListTotalsGroupedByCategoryID", "Category")]
        [InlineData("Products_ListTotalsGroupedBySupplierID", "Supplier")]
        public async Task GroupedTotalsGridEndsEachRowWithItsOwnerName(string page, string owner)
        {
            string name = NwndFixture.Unique("G");
            int id = await InsertOwner(owner, name);
            await InsertProduct(NwndFixture.Unique("H"), owner, id);
            // This product has no owner, so its grouped row's owner name cell comes back empty.
            await InsertProduct(NwndFixture.Unique("H"));

            // The sort field joins the owner name ascending with ProductID, and sord=desc applies
            // to the trailing ProductID, so both rows are expected in descending id order.
            JsonElement grid = await f.GetJsonAsync<JsonElement>(f.Site, "/" + page + "?handler=GridDataTotalsGroupedBy" + owner + "ID&sidx="
                + Uri.EscapeDataString(OwnerName(owner) + " asc, ProductID") + "&sord=desc&_page=1&rows=2");

            List<(int Id, string[] Cells)> rows = Rows(grid, "id");
            Assert.True(rows[0].Id > rows[1].Id);
            // Cell 10, the last cell checked, holds the owner name: empty for the ownerless
            // product and the inserted owner's name for the other one.
            Assert.Equal("", rows[0].Cells[10]);
            Assert.Equal(name, rows[1].Cells[10]);
        }
    }
}
