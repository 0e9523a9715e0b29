/*
 * Serves a grid's paged JSON data for a Razor page through two GET handlers: one pages through
 * suppliers, the other pages through products narrowed by filter rules sent from the grid. Each
 * handler calls Functions.HttpClientGetAsync twice, first for a record count and then for one page
 * of rows. It divides the count by the page size, rounding up, to get the total number of pages.
 * It then replies with total, page, records and rows, where each row is an id plus a positional
 * string array named cell. If the second call returns an empty body, the handler replies with
 * zeros and null rows.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWaAPI.BusinessObject;
using System;
using System.Linq;
using System.Text.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NwndEntFwkWa.Pages
{
    public class Products_ListMasterDetailGridBySupplierIDModel : PageModel
    {
        /// <summary>
        /// Percent-encodes free-text values so spaces, '&amp;' and '=' cannot split the query
        /// string, e.g. "CompanyName asc" becomes "CompanyName%20asc". A null value is sent as an
        /// empty string.
        /// </summary>
        private static string EncodeQueryValue(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }
        /// <summary>
        /// Reached with handler=GridData; it pages through suppliers with no filtering. Example: 23
        /// records with rows=10 gives 2.3 pages, rounded up to total=3.
        /// </summary>
        public async Task<IActionResult> OnGetGridDataAsync(string sidx, string sord, int _page, int rows)
        {
            //This code will be used to find number of pages
            //Find out how many rows exists in the table
            string responseBody1 = await Functions.HttpClientGetAsync("SuppliersApi/GetRecordCount/");
            // The count endpoint must return a bare JSON number; any other body makes Deserialize
            // throw and fails the request.
            int totalRecords = JsonSerializer.Deserialize<int>(responseBody1);

            List<Suppliers> objSuppliersCol = null;
#pragma warning disable CS8629 // Nullable value type may be null.
            // Only sidx and sord are encoded, because rows and _page are ints and cannot carry
            // reserved characters. The page number is sent as is, so the API turns it into an
            // offset.
            string responseBody2 = await Functions.HttpClientGetAsync("SuppliersApi/SelectSkipAndTake/?rows=" + rows + "&page=" + _page + "&sidx=" + EncodeQueryValue(sidx) + "&sord=" + EncodeQueryValue(sord));
#pragma warning restore CS8629 // Nullable value type may be null.

            // An empty body leaves the collection null, which selects the zeroed reply below.
            if (string.IsNullOrEmpty(responseBody2) == false)
                objSuppliersCol = JsonSerializer.Deserialize<List<Suppliers>>(responseBody2);

            //Calculate total number of pages
            int totalPages = (int)Math.Ceiling(totalRecords / (float)rows);

            // This reply discards the count already fetched, so the grid shows no records and no
            // pages.
            if (objSuppliersCol == null)
                return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });

            //Return JSON data
            var jsonData = new
            {
                total = totalPages,
                page = _page,
                records = totalRecords,
                //Select only selected fields
#pragma warning disable CS8602 // Dereference of a possibly null reference.
                rows = objSuppliersCol.Select(objSuppliers => new
                    {
                        //id field is mandatory
                        id = objSuppliers.SupplierID,
                        //incase of add or update data needs to be serialized
                        cell = new string[] { objSuppliers.SupplierID.ToString(),
                            objSuppliers.CompanyName,
                            objSuppliers.ContactName,
                            objSuppliers.ContactTitle,
                            objSuppliers.Address,
                            objSuppliers.City,
                            objSuppliers.Region1,
                            objSuppliers.PostalCode,
                            objSuppliers.Country,
                            objSuppliers.Phone,
                            objSuppliers.Fax,
                            objSuppliers.HomePage,
                 }
                })
#pragma warning restore CS8602 // Dereference of a possibly null reference.
            };
            // Cell values are positional, so their order here is the column order the grid
            // receives; the id of each row is SupplierID.
            return new JsonResult(jsonData);
        }

        /// <summary>
        /// Reached with handler=GridDataWithFilters. Only filters shapes the query: it is a JSON
        /// object whose "rules" array holds field/data pairs that are mapped onto product columns.
        /// </summary>
        public async Task<IActionResult> OnGetGridDataWithFiltersAsync(string _search,
            string nd,
            int rows,
            int _page,
            string sidx,
            string sord,
            string filters = "")
        {
            //If search parameters sent then perform search else select all rows
            int noFilterValue = -1;
            // A null or empty value means "no filter" for that column. A null nullable
            // concatenated into a string adds nothing, so the API receives e.g. "productID=" with
            // no value.
            int? productID = null;
            string productName = string.Empty;
            int? supplierID = null;
            int? categoryID = null;
            string quantityPerUnit = string.Empty;
            decimal? unitPrice = null;
            short? unitsInStock = null;
            short? unitsOnOrder = null;
            short? reorderLevel = null;
            bool? discontinued = null;

            //Filter all data
            if (string.IsNullOrEmpty(filters) == false)
            {
                // The filters are parsed into dynamic Newtonsoft tokens. If the "rules" key is
                // missing, the indexer throws KeyNotFoundException.
                var jsonResult = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(filters);

                // Each rule is matched against every field name. If two rules name the same field,
                // the later one overwrites the earlier.
                foreach (var rule in jsonResult["rules"])
                {
                    // Field names are compared after ToLower, so "ProductID" and "productid" both
                    // match. Non-numeric data such as "abc" makes Convert throw FormatException
                    // and fails the request.
                    if (rule["field"].Value.ToLower() == "productid")
                        productID = Convert.ToInt32(rule["data"].Value);
                    if (rule["field"].Value.ToLower() == "productname")
                        productName = rule["data"].Value;
                    if (rule["field"].Value.ToLower() == "supplierid")
                        supplierID = Convert.ToInt32(rule["data"].Value);
                    if (rule["field"].Value.ToLower() == "categoryid")
                        categoryID = Convert.ToInt32(rule["data"].Value);
                    if (rule["field"].Value.ToLower() == "quantityperunit")
                        quantityPerUnit = rule["data"].Value;
                    if (rule["field"].Value.ToLower() == "unitprice")
                        unitPrice = Convert.ToDecimal(rule["data"].Value);
                    if (rule["field"].Value.ToLower() == "unitsinstock")
                        unitsInStock = Convert.ToInt16(rule["data"].Value);
                    if (rule["field"].Value.ToLower() == "unitsonorder")
                        unitsOnOrder = Convert.ToInt16(rule["data"].Value);
                    if (rule["field"].Value.ToLower() == "reorderlevel")
                        reorderLevel = Convert.ToInt16(rule["data"].Value);
                    if (rule["field"].Value.ToLower() == "discontinued")
                        discontinued = Convert.ToBoolean(rule["data"].Value);
                }
                // A rule whose data is -1 is turned back into "no filter". The text fields and
                // discontinued have no such value, so their filters stay as sent.
                if (productID == noFilterValue) productID = null;
                if (supplierID == noFilterValue) supplierID = null;
                if (categoryID == noFilterValue) categoryID = null;
                if (unitPrice == noFilterValue) unitPrice = null;
                if (unitsInStock == noFilterValue) unitsInStock = null;
                if (unitsOnOrder == noFilterValue) unitsOnOrder = null;
                if (reorderLevel == noFilterValue) reorderLevel = null;
            }

            // Converts the 1-based page into a zero-based row offset: page 3 with rows=10 gives 30
            // - 10 = 20, and page 1 gives 0.
            int startRowIndex = ((_page * rows) - rows);

            //This code will be used to find number of pages
            //Find out how many rows exists in the table

#pragma warning disable CS8629 // Nullable value type may be null.

           string responseBody1 = await Functions.HttpClientGetAsync("ProductsApi/GetRecordCountDynamicWhere/?productID=" + productID
                + "&productName=" + EncodeQueryValue(productName)
                + "&supplierID=" + supplierID
                + "&categoryID=" + categoryID
                + "&quantityPerUnit=" + EncodeQueryValue(quantityPerUnit)
                + "&unitPrice=" + unitPrice
                + "&unitsInStock=" + unitsInStock
                + "&unitsOnOrder=" + unitsOnOrder
                + "&reorderLevel=" + reorderLevel
                + "&discontinued=" + discontinued
                );

            // The count uses the same filter parameters as the page query, so total pages reflect
            // only the matching products.
            int totalRecords = JsonSerializer.Deserialize<int>(responseBody1);

#pragma warning restore CS8629 // Nullable value type may be null.

            List<Products> objProductsCol = null;
            // Sends the same filters plus paging. sortByExpression joins column and direction with
            // a space, e.g. "ProductName desc", and encodes them as one value.
            string responseBody2 = await Functions.HttpClientGetAsync(
               "ProductsApi/SelectSkipAndTakeDynamicWhere/?productID=" + productID
                + "&productName=" + EncodeQueryValue(productName)
                + "&supplierID=" + supplierID
                + "&categoryID=" + categoryID
                + "&quantityPerUnit=" + EncodeQueryValue(quantityPerUnit)
                + "&unitPrice=" + unitPrice
                + "&unitsInStock=" + unitsInStock
                + "&unitsOnOrder=" + unitsOnOrder
                + "&reorderLevel=" + reorderLevel
                + "&discontinued=" + discontinued
                + "&rows=" + rows
                + "&startRowIndex=" + startRowIndex
                + "&sortByExpression=" + EncodeQueryValue(sidx + " " + sord)
                );

            // As in the supplier handler, an empty body leaves the list null and leads to the
            // zeroed reply.
            if (string.IsNullOrEmpty(responseBody2) == false)
                objProductsCol = JsonSerializer.Deserialize<List<Products>>(responseBody2);

            //Calculate total number of pages
            int totalPages = (int)Math.Ceiling(totalRecords / (float)rows);

            // An empty grid result: an object with no rows.
            if (objProductsCol == null)
                return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });

            //Return JSON data
            var jsonData = new
            {
                total = totalPages,
                page = _page,
                records = totalRecords,
                //Select only selected fields
                rows = objProductsCol.Select(objProducts => new
                {
                    //id field is mandatory
                    id = objProducts.ProductID,
                    //incase of add or update data needs to be serialized
#pragma warning disable CS8602 // Dereference of a possibly null reference.
                    cell = new string[] {
                        objProducts.ProductID.ToString(),
                        objProducts.ProductName,
                        objProducts.SupplierID.HasValue ? objProducts.SupplierID.Value.ToString() : "",
                        objProducts.CategoryID.HasValue ? objProducts.CategoryID.Value.ToString() : "",
                        objProducts.QuantityPerUnit,
                        objProducts.UnitPrice.HasValue ? objProducts.UnitPrice.Value.ToString() : "",
                        objProducts.UnitsInStock.HasValue ? objProducts.UnitsInStock.Value.ToString() : "",
                        objProducts.UnitsOnOrder.HasValue ? objProducts.UnitsOnOrder.Value.ToString() : "",
                        objProducts.ReorderLevel.HasValue ? objProducts.ReorderLevel.Value.ToString() : "",
                        objProducts.Discontinued.ToString()
                }
#pragma warning restore CS8602 // Dereference of a possibly null reference.
                })
            };
            // Nullable numeric columns become "" when they have no value, so every cell is a
            // string and no cell is null.
            return new JsonResult(jsonData);
        }
    }
}
