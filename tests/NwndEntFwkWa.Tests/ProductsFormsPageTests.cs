/*
 * Tests the Products add, update, details, search, inline and by-key list pages through their
 * handlers, checking each effect through the real API. Rows are seeded through the fixture's API
 * insert. Forms are checked against the rendered page before posting. Stored products are verified
 * field by field with AssertStored against the fixed values that Form supplies. Grid handlers are
 * read as JSON with a fixed ascending sort by name.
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
    /// Products_Add, _Update, _Details, _ListSearch, _ListInline, _ListByCategoryID and _ListBySupplierID,
    /// through the pages' own handlers.
    /// </summary>
    [Collection("Nwnd")]
    public class ProductsFormsPageTests
    {
        /// <summary>
        /// The return target posted with every form; successful adds and updates must redirect to
        /// exactly this URL.
        /// </summary>
        const string ReturnUrl = "/Products_ListSearch";
        readonly NwndFixture f;

        public ProductsFormsPageTests(NwndFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// Each seeding helper returns the key the database gave the new row.
        /// </summary>
        async Task<int> Category(string name) => await f.InsertAsync("Categories", "CategoryID", new Dictionary<string, object> { ["CategoryName"] = name });

        async Task<int> Supplier(string name) => await f.InsertAsync("Suppliers", "SupplierID", new Dictionary<string, object> { ["CompanyName"] = name });

        /// <summary>
        /// Null keys go as JSON null, and units in stock are sent as a string under
        /// UnitsInStockHidden, the same way the form fields send them.
        /// </summary>
        async Task<int> Product(string name, int? supplierID = null, int? categoryID = null, string unitsInStock = null)
        {
            return await f.InsertAsync("Products", "ProductID", new Dictionary<string, object>
            {
                ["ProductName"] = name, ["SupplierID"] = supplierID, ["CategoryID"] = categoryID, ["UnitsInStockHidden"] = unitsInStock
            });
        }

        async Task<JsonElement> ProductByKey(int id) => await f.GetJsonAsync<JsonElement>(f.Api, "ProductsApi/SelectByPrimaryKey/" + id);

        /// <summary>
        /// The name is URL-escaped for the dynamic-where query.
        /// </summary>
        async Task<List<JsonElement>> ProductsNamed(string name) =>
            await f.GetJsonAsync<List<JsonElement>>(f.Api, "ProductsApi/SelectAllDynamicWhere?productName=" + Uri.EscapeDataString(name));

        async Task<int> ProductCount() => await f.GetJsonAsync<int>(f.Api, "ProductsApi/GetRecordCount");

        /// <summary>Asserts that the page's form has an input or select of each field's name, then posts them.</summary>
        async Task<HttpResponseMessage> PostPageFormAsync(string pageUrl, string handler, Dictionary<string, string> fields)
        {
            string page = await f.Site.GetStringAsync(pageUrl);
            // The page must contain a form action ending in ?handler=<handler>, and every posted
            // field name must appear as an input or select name. The test therefore breaks if the
            // form stops offering a field, instead of posting a field the page never renders.
            Assert.Contains("?handler=" + handler + "\"", page);
            HashSet<string> names = Regex.Matches(page, "<(?:input|select)[^>]* name=\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToHashSet();
            Assert.All(fields.Keys, name => Assert.Contains(name, names));
            // PostFormAsync fetches the page again for the antiforgery token.
            return await f.PostFormAsync(pageUrl, handler, fields);
        }

        /// <summary>
        /// Only name, supplier, category and units in stock vary. The rest are the fixed values
        /// AssertStored expects; e.g. "18.5" must be stored as 18.5m, and "true" as Discontinued.
        /// </summary>
        static Dictionary<string, string> Form(string name, int supplierID, int categoryID, string unitsInStock) => new Dictionary<string, string>
        {
            ["Products.ProductName"] = name, ["Products.SupplierID"] = supplierID.ToString(), ["Products.CategoryID"] = categoryID.ToString(),
            ["Products.QuantityPerUnit"] = "10 boxes", ["Products.UnitPrice"] = "18.5", ["Products.UnitsInStockHidden"] = unitsInStock,
            ["Products.UnitsOnOrderHidden"] = "0", ["Products.ReorderLevelHidden"] = "10", ["Products.Discontinued"] = "true", ["ReturnUrl"] = ReturnUrl
        };

        /// <summary>
        /// UnitsInStock, UnitsOnOrder and ReorderLevel are read with GetInt16, which throws unless
        /// the JSON number fits a short.
        /// </summary>
        static void AssertStored(JsonElement row, string name, int supplierID, int categoryID, short unitsInStock)
        {
            Assert.Equal(name, row.GetProperty("ProductName").GetString());
            Assert.Equal(supplierID, row.GetProperty("SupplierID").GetInt32());
            Assert.Equal(categoryID, row.GetProperty("CategoryID").GetInt32());
            Assert.Equal(18.5m, row.GetProperty("UnitPrice").GetDecimal());
            Assert.Equal(unitsInStock, row.GetProperty("UnitsInStock").GetInt16());
            Assert.Equal(0, row.GetProperty("UnitsOnOrder").GetInt16());
            Assert.Equal(10, row.GetProperty("ReorderLevel").GetInt16());
            Assert.True(row.GetProperty("Discontinued").GetBoolean());
        }

        [Fact]
        public async Task AddWithSupplierCategoryAndUnitsStoresThemAndGoesBackToReturnUrl()
        {
            string supplierName = NwndFixture.Unique("S"), name = NwndFixture.Unique("Add");
            int supplierID = await Supplier(supplierName), categoryID = await Category(NwndFixture.Unique("C"));
            string pageUrl = "/Products_Add?returnUrl=" + ReturnUrl;
            // The Add page must already list the new supplier as a drop-down option before the
            // post.
            Assert.Contains("<option value=\"" + supplierID + "\">" + supplierName + "</option>", await f.Site.GetStringAsync(pageUrl));

            // Units "39" are posted as text and must be stored as the number 39.
            HttpResponseMessage response = await PostPageFormAsync(pageUrl, "Add", Form(name, supplierID, categoryID, "39"));

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal(ReturnUrl, response.Headers.Location.OriginalString);
            AssertStored(Assert.Single(await ProductsNamed(name)), name, supplierID, categoryID, 39);
        }

        [Fact]
        public async Task AddWithAnEmptyNameShowsTheRequiredMessageAndAddsNothing()
        {
            // The count is taken before the post so that any added row would show.
            int count = await ProductCount();

            HttpResponseMessage response = await f.PostFormAsync("/Products_Add", "Add", new Dictionary<string, string> { ["Products.ProductName"] = "", ["ReturnUrl"] = ReturnUrl });

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("The ProductName field is required.", await response.Content.ReadAsStringAsync());
            // Failed validation re-renders the page with 200, and the product count must not
            // change.
            Assert.Equal(count, await ProductCount());
        }

        [Fact]
        public async Task AddThatTheApiRefusesShowsItsMessage()
        {
            string name = NwndFixture.Unique("Bad");
            // "many" is not a number, so the API answers 400. The page shows that status text with
            // 200, and nothing is stored under the name.
            Dictionary<string, string> form = new Dictionary<string, string> { ["Products.ProductName"] = name, ["Products.UnitsInStockHidden"] = "many", ["ReturnUrl"] = ReturnUrl };

            HttpResponseMessage response = await f.PostFormAsync("/Products_Add", "Add", form);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Error Status Code: BadRequest", await response.Content.ReadAsStringAsync());
            Assert.Empty(await ProductsNamed(name));
        }

        [Fact]
        public async Task UpdateShowsTheStoredProductThenChangesItKeepingItsKey()
        {
            int oldSupplierID = await Supplier(NwndFixture.Unique("S")), supplierID = await Supplier(NwndFixture.Unique("S"));
            int categoryID = await Category(NwndFixture.Unique("C"));
            int id = await Product(NwndFixture.Unique("Old"), oldSupplierID, null, "7");
            int count = await ProductCount();
            string pageUrl = "/Products_Update?id=" + id + "&returnUrl=" + ReturnUrl, name = NwndFixture.Unique("New");
            string page = await f.Site.GetStringAsync(pageUrl);
            // The Update page preselects the stored supplier and fills the hidden units field with
            // 7.
            Assert.Contains("<option selected=\"selected\" value=\"" + oldSupplierID + "\">", page);
            Assert.Matches("name=\"Products.UnitsInStockHidden\" value=\"7\"", page);

            Dictionary<string, string> form = Form(name, supplierID, categoryID, "40");
            // The key is added to the form so the post updates that product; the unchanged count
            // proves no row was added.
            form["Products.ProductID"] = id.ToString();
            HttpResponseMessage response = await PostPageFormAsync(pageUrl, "Update", form);

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal(ReturnUrl, response.Headers.Location.OriginalString);
            AssertStored(await ProductByKey(id), name, supplierID, categoryID, 40);
            Assert.Equal(count, await ProductCount());
        }

        [Fact]
        public async Task UpdateWithAnEmptyNameShowsTheMessageOnTheStoredProduct()
        {
            string name = NwndFixture.Unique("Kept");
            int id = await Product(name);

            HttpResponseMessage response = await f.PostFormAsync("/Products_Update?id=" + id, "Update", new Dictionary<string, string>
            {
                ["Products.ProductID"] = id.ToString(), ["Products.ProductName"] = "", ["ReturnUrl"] = ReturnUrl
            });

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            string page = await response.Content.ReadAsStringAsync();
            Assert.Contains("The ProductName field is required.", page);
            // The re-rendered page still carries the key, and the stored name is untouched.
            Assert.Contains("name=\"Products.ProductID\" value=\"" + id + "\"", page);
            Assert.Equal(name, (await ProductByKey(id)).GetProperty("ProductName").GetString());
        }

        [Fact]
        public async Task DetailsShowsTheProductAndLinksBack()
        {
            string name = NwndFixture.Unique("Det");
            int supplierID = await Supplier(NwndFixture.Unique("S"));
            int id = await Product(name, supplierID, null, "123");

            string page = await f.Site.GetStringAsync("/Products_Details?id=" + id + "&returnUrl=" + ReturnUrl);

            Assert.Contains("<td>" + name + "</td>", page);
            // Details shows the supplier's key, not its name, in a cell.
            Assert.Contains("<td>" + supplierID + "</td>", page);
            Assert.Contains("<td>123</td>", page);
            Assert.Contains("href=\"" + ReturnUrl + "\"", page);
        }

        /// <summary>
        /// Serializes an AND group of eq rules and URL-escapes it; e.g. Filters(("SupplierID",
        /// "5")) gives {"groupOp":"AND","rules":[{"field":"SupplierID","op":"eq","data":"5"}]}.
        /// </summary>
        static string Filters(params (string field, string data)[] rules) => Uri.EscapeDataString(JsonSerializer.Serialize(new
        {
            groupOp = "AND", rules = rules.Select(r => new { r.field, op = "eq", r.data })
        }));

        /// <summary>
        /// Every grid call adds the same ascending name sort, page 1 and 100 rows, so results come
        /// back ordered and unpaged.
        /// </summary>
        async Task<JsonElement> Grid(string url) => await f.GetJsonAsync<JsonElement>(f.Site, url + "&sidx=ProductName&sord=asc&_page=1&rows=100");

        /// <summary>
        /// Cell 1 holds the product name; the tests read cell 2 as the supplier key and cell 3 as
        /// the category key.
        /// </summary>
        static List<string> Cells(JsonElement grid, int column) =>
            grid.GetProperty("rows").EnumerateArray().Select(r => r.GetProperty("cell")[column].GetString()).ToList();

        [Fact]
        public async Task SearchBySupplierOrByNameListsOnlyMatchingProducts()
        {
            string supplierName = NwndFixture.Unique("S"), prefix = NwndFixture.Unique("Srch");
            int supplierID = await Supplier(supplierName), otherID = await Supplier(NwndFixture.Unique("S"));
            await Product(prefix + "a", supplierID);
            await Product(prefix + "b", otherID);
            await Product(NwndFixture.Unique("Else"), supplierID);
            string page = await f.Site.GetStringAsync("/Products_ListSearch");
            // The search page lists suppliers as id:name pairs and links to Add with this page as
            // the return URL.
            Assert.Contains(supplierID + ":" + supplierName, page);
            Assert.Contains("/Products_Add?returnUrl=" + ReturnUrl, page);

            // supplierID owns prefix+"a" and the Else product, so the result has two records, both
            // showing that supplier in cell 2.
            JsonElement bySupplier = await Grid("/Products_ListSearch?handler=GridDataWithFilters&_search=true&filters=" + Filters(("SupplierID", supplierID.ToString())));
            // SupplierID -1 must not narrow the result, and the name rule must match both names
            // starting with prefix, which belong to two different suppliers.
            JsonElement byName = await Grid("/Products_ListSearch?handler=GridDataWithFilters&_search=true&filters=" + Filters(("SupplierID", "-1"), ("ProductName", prefix)));

            Assert.Equal(2, bySupplier.GetProperty("records").GetInt32());
            Assert.All(Cells(bySupplier, 2), cell => Assert.Equal(supplierID.ToString(), cell));
            Assert.Equal(new[] { prefix + "a", prefix + "b" }, Cells(byName, 1));
        }

        /// <summary>
        /// Produces URL-escaped JSON, used as the inline handlers' serializedData value.
        /// </summary>
        static string Serialized(object data) => Uri.EscapeDataString(JsonSerializer.Serialize(data));

        /// <summary>Posts to a Products_ListInline handler with the page's token and returns the answer.</summary>
        async Task<string> Inline(string handler, string query) =>
            await (await f.PostFormAsync("/Products_ListInline?" + query, handler, new Dictionary<string, string>())).Content.ReadAsStringAsync();

        [Fact]
        public async Task InlineAddStoresTheRowsStringValues()
        {
            string name = NwndFixture.Unique("InA");
            int supplierID = await Supplier(NwndFixture.Unique("S")), categoryID = await Category(NwndFixture.Unique("C"));
            string row = Serialized(new Dictionary<string, string>
            {
                ["ProductName"] = name, ["SupplierID"] = supplierID.ToString(), ["CategoryID"] = categoryID.ToString(), ["UnitPrice"] = "18.5",
                ["UnitsInStock"] = "39", ["UnitsOnOrder"] = "0", ["ReorderLevel"] = "10", ["Discontinued"] = "True"
            });

            // id=_empty marks a new row. Every value arrives as a string, including "True" for
            // Discontinued, and the handler answers with the text true.
            Assert.Equal("true", await Inline("Add", "id=_empty&serializedData=" + row));

            AssertStored(Assert.Single(await ProductsNamed(name)), name, supplierID, categoryID, 39);
        }

        [Fact]
        public async Task InlineUpdateChangesThatProductAndAddsNone()
        {
            int id = await Product(NwndFixture.Unique("InU"), await Supplier(NwndFixture.Unique("S")), null, "5");
            int count = await ProductCount();
            string name = NwndFixture.Unique("InV");
            // The row omits SupplierID, CategoryID and the other numeric columns except
            // UnitsInStock.
            string row = Serialized(new Dictionary<string, string> { ["ProductID"] = id.ToString(), ["ProductName"] = name, ["UnitsInStock"] = "6", ["Discontinued"] = "False" });

            Assert.Equal("true", await Inline("Update", "id=" + id + "&serializedData=" + row));

            JsonElement stored = await ProductByKey(id);
            Assert.Equal(name, stored.GetProperty("ProductName").GetString());
            Assert.Equal(6, stored.GetProperty("UnitsInStock").GetInt16());
            // SupplierID was set at insert but is absent from the row, and the test expects it
            // stored as null, so columns missing from serializedData are not kept from the old
            // row.
            Assert.Equal(JsonValueKind.Null, stored.GetProperty("SupplierID").ValueKind);
            Assert.Equal(count, await ProductCount());
        }

        [Fact]
        public async Task InlineRemoveDeletesTheProduct()
        {
            int id = await Product(NwndFixture.Unique("InR"));

            // A plain GET to Remove must leave the product in place; only the post with the token
            // deletes it.
            await f.Site.GetAsync("/Products_ListInline?handler=Remove&id=" + id);
            Assert.NotEqual("", await (await f.Api.GetAsync("ProductsApi/SelectByPrimaryKey/" + id)).Content.ReadAsStringAsync());
            Assert.Equal("true", await Inline("Remove", "id=" + id));

            Assert.Equal("", await (await f.Api.GetAsync("ProductsApi/SelectByPrimaryKey/" + id)).Content.ReadAsStringAsync());
        }

        /// <summary>
        /// column is the grid cell holding the owner's key: 3 for a category, 2 for a supplier.
        /// </summary>
        [Theory]
        [InlineData("Category", "Categories", "CategoryName", 3)]
        [InlineData("Supplier", "Suppliers", "CompanyName", 2)]
        public async Task ListByKeyListsOnlyThatKeysProductsAndTheirCount(string owner, string table, string nameField, int column)
        {
            string ownerName = NwndFixture.Unique("O"), prefix = NwndFixture.Unique("By");
            int id = await f.InsertAsync(table, owner + "ID", new Dictionary<string, object> { [nameField] = ownerName });
            // The products are inserted as b and then a, so the ascending grid sort must produce
            // a, b.
            foreach (string suffix in new[] { "b", "a" })
                await f.InsertAsync("Products", "ProductID", new Dictionary<string, object> { ["ProductName"] = prefix + suffix, [owner + "ID"] = id });
            // A product with no owner must not appear in the owner's grid.
            await Product(prefix + "x");
            string pageUrl = "/Products_ListBy" + owner + "ID";
            // The page's drop-down must offer the new owner.
            Assert.Contains("<option value=\"" + id + "\">" + ownerName + "</option>", await f.Site.GetStringAsync(pageUrl));

            // The key parameter is the owner in lower case plus ID, e.g. categoryID=<id>.
            JsonElement grid = await Grid(pageUrl + "?handler=GridDataBy" + owner + "ID&" + owner.ToLower() + "ID=" + id);

            Assert.Equal(2, grid.GetProperty("records").GetInt32());
            Assert.Equal(new[] { prefix + "a", prefix + "b" }, Cells(grid, 1));
            Assert.All(Cells(grid, column), cell => Assert.Equal(id.ToString(), cell));
        }
    }
}
