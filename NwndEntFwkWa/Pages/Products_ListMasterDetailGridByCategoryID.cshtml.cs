/*
 * Serves two AJAX GET handlers that call a backend web API through Functions.HttpClientGetAsync
 * and reshape the replies into grid JSON: total pages, current page, record count, and rows that
 * each hold an id plus a cell array of strings. The category handler pages through the whole
 * category list, sorted by the grid's column and direction. The product handler first turns a JSON
 * filter string into typed criteria, then sends the same criteria to a count endpoint and a
 * paged-select endpoint. Each handler makes its count call before its page call, and that count
 * sets the page total. No state is kept between requests; every value comes from the query
 * parameters.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWaAPI.BusinessObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace NwndEntFwkWa.Pages
{
    public class Products_ListMasterDetailGridByCategoryIDModel : PageModel
    {
        /// <summary>
        /// Gets the category count, then one page of categories, and maps each category to an id
        /// and a three-column cell array.
        /// </summary>
        public async Task<IActionResult> OnGetGridDataAsync(string sidx, string sord, int _page, int rows)
        {
            string responseBody1 = await Functions.HttpClientGetAsync("CategoriesApi/GetRecordCount/");
            // The count endpoint must answer with a bare JSON integer; any other body makes the
            // deserializer throw.
            int totalRecords = JsonSerializer.Deserialize<int>(responseBody1);

            List<Categories> objCategoriesCol = null;
            // A null sidx or sord is sent as an empty value, so the query string still has every
            // key.
            string responseBody2 = await Functions.HttpClientGetAsync("CategoriesApi/SelectSkipAndTake/?rows=" + rows.ToString() + "&page=" + _page.ToString() + "&sidx=" + Uri.EscapeDataString(sidx ?? string.Empty) + "&sord=" + Uri.EscapeDataString(sord ?? string.Empty));
            if (!string.IsNullOrEmpty(responseBody2))
                objCategoriesCol = JsonSerializer.Deserialize<List<Categories>>(responseBody2);

            // The page total is rounded up, so 23 records at 10 rows gives 2.3, which becomes 3
            // pages.
            int totalPages = (int)Math.Ceiling((float)totalRecords / (float)rows);

            // An empty body, or a body of JSON null, leaves the list null, and the grid then gets
            // zero totals and no rows.
            if (objCategoriesCol == null)
                return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });

            var jsonData = new
            {
                total = totalPages,
                page = _page,
                records = totalRecords,
                rows = (from objCategories in objCategoriesCol
                        select new
                        {
                            // The cell order (ID, name, description) has to follow the grid's
                            // column order, because cells are matched to columns by position.
                            i = objCategories.CategoryID,
                            cell = new string[] { objCategories.CategoryID.ToString(), objCategories.CategoryName, objCategories.Description}
                        }).ToArray()
            };
            return new JsonResult(jsonData);
        }

        /// <summary>
        /// Builds product criteria from the grid's filter JSON, then pages through the matching
        /// products with the same criteria used for the count.
        /// </summary>
        public async Task<IActionResult> OnGetGridDataWithFiltersAsync(string _search, string nd, int rows, int _page, string sidx, string sord,
            string filters = "")
        {
            // The value -1 means "no filter" for the numeric fields, and it is turned into null
            // once all the rules are read.
            int noFilterValue = -1;

            #region Edit
            // A null value or an empty string means the criterion has no value. Each one is sent
            // as an empty query parameter.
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
            #endregion

            if (!string.IsNullOrEmpty(filters))
            {
                // The filter JSON must have a "rules" key, or the dictionary lookup throws. Its
                // value is enumerated dynamically, and each rule is read through its "field" and
                // "data" entries.
                var jsonResult = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(filters);

                #region Edit
                // Field names are lower-cased before they are compared, so matching ignores case.
                // Unknown fields are skipped, and when a field appears twice the later rule wins.
                // Data that cannot be converted to the field's type throws.
                foreach (dynamic rule in (dynamic)jsonResult["rules"])
                {
                    if (rule["field"].Value.ToLower() == "productid")
                    {
                      productID = Convert.ToInt32(rule["data"].Value);
                    }
                    if (rule["field"].Value.ToLower() == "productname")
                    {
                      productName = Convert.ToString(rule["data"].Value);
                    }
                    if (rule["field"].Value.ToLower() == "supplierid")
                    {
                      supplierID = Convert.ToInt32(rule["data"].Value);
                    }
                    if (rule["field"].Value.ToLower() == "categoryid")
                    {
                      categoryID = Convert.ToInt32(rule["data"].Value);
                    }
                    if (rule["field"].Value.ToLower() == "quantityperunit")
                    {
                      quantityPerUnit = Convert.ToString(rule["data"].Value);
                    }
                    if (rule["field"].Value.ToLower() == "unitprice")
                    {
                      unitPrice = Convert.ToDecimal(rule["data"].Value);
                    }
                    if (rule["field"].Value.ToLower() == "unitsinstock")
                    {
                      unitsInStock = Convert.ToInt16(rule["data"].Value);
                    }
                    if (rule["field"].Value.ToLower() == "unitsonorder")
                    {
                      unitsOnOrder = Convert.ToInt16(rule["data"].Value);
                    }
                    if (rule["field"].Value.ToLower() == "reorderlevel")
                    {
                      reorderLevel = Convert.ToInt16(rule["data"].Value);
                    }
                    if (rule["field"].Value.ToLower() == "discontinued")
                    {
                        // Discontinued has no -1 sentinel, so any value that converts to a bool is
                        // kept as a filter.
                        discontinued = Convert.ToBoolean(rule["data"].Value);
                    }
                }

                // Turn the "no filter" -1 back into null so the criterion is left out. The decimal
                // and short fields are compared with noFilterValue after widening, so -1 matches in
                // each type.
                if (productID == noFilterValue) productID = null;
                if (supplierID == noFilterValue) supplierID = null;
                if (categoryID == noFilterValue) categoryID = null;
                if (unitPrice == noFilterValue) unitPrice = null;
                if (unitsInStock == noFilterValue) unitsInStock = null;
                if (unitsOnOrder == noFilterValue) unitsOnOrder = null;
                if (reorderLevel == noFilterValue) reorderLevel = null;
                #endregion
            }

            // The start row is zero-based: page 3 with 10 rows gives 30 - 10 = 20.
            int startRowIndex = (_page * rows) - rows;

            #region Edit
            // When a nullable value is null, string concatenation adds nothing, so "productID=" is
            // sent with an empty value. Only the two text fields are URL-escaped.
            string responseBody1 = await Functions.HttpClientGetAsync(
                "ProductsApi/GetRecordCountDynamicWhere/?" +
                "productID=" + productID +
                "&productName=" + Uri.EscapeDataString(productName ?? string.Empty) +
                "&supplierID=" + supplierID +
                "&categoryID=" + categoryID +
                "&quantityPerUnit=" + Uri.EscapeDataString(quantityPerUnit ?? string.Empty) +
                "&unitPrice=" + unitPrice +
                "&unitsInStock=" + unitsInStock +
                "&unitsOnOrder=" + unitsOnOrder +
                "&reorderLevel=" + reorderLevel +
                "&discontinued=" + discontinued
            );
            #endregion
            // The filtered count becomes both the reported record total and the base for the page
            // total.
            int totalRecords = JsonSerializer.Deserialize<int>(responseBody1);

            List<Products> objProductsCol = null;

            #region Edit
            // These criteria must match the count call character for character, or the page total
            // and the rows would describe different sets. The sort expression joins sidx and sord
            // with a space, so "ProductName" and "asc" go out as "ProductName%20asc".
            string responseBody2 = await Functions.HttpClientGetAsync(
                "ProductsApi/SelectSkipAndTakeDynamicWhere/?" +
                "productID=" + productID +
                "&productName=" + Uri.EscapeDataString(productName ?? string.Empty) +
                "&supplierID=" + supplierID +
                "&categoryID=" + categoryID +
                "&quantityPerUnit=" + Uri.EscapeDataString(quantityPerUnit ?? string.Empty) +
                "&unitPrice=" + unitPrice +
                "&unitsInStock=" + unitsInStock +
                "&unitsOnOrder=" + unitsOnOrder +
                "&reorderLevel=" + reorderLevel +
                "&discontinued=" + discontinued +
                "&rows=" + rows.ToString()
                + "&startRowIndex=" + startRowIndex.ToString()
                + "&sortByExpression=" + Uri.EscapeDataString(sidx + " " + sord)
            );
            #endregion
            // A missing body leaves the list null, which gives the empty reply below.
            if (!string.IsNullOrEmpty(responseBody2))
                objProductsCol = JsonSerializer.Deserialize<List<Products>>(responseBody2);

            // The page total is rounded up the same way as in the category handler: 41 records at
            // 20 rows gives 3 pages.
            int totalPages = (int)Math.Ceiling((float)totalRecords / (float)rows);

            // The empty reply has page 0 instead of echoing the requested page.
            if (objProductsCol == null)
                return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });

            var jsonData = new
            {
                total = totalPages,
                page = _page,
                records = totalRecords,

                #region Edit
                rows = (from objProducts in objProductsCol
                        select new
                        {
                            // Every null nullable column becomes an empty string, so the cell
                            // array always has ten entries, in the grid's column order.
                            i = objProducts.ProductID,
                            cell = new [] {
                                            objProducts.ProductID.ToString(),
                                            objProducts.ProductName,
                                            objProducts.SupplierID.HasValue ? objProducts.SupplierID.Value.ToString(): "",
                                            objProducts.CategoryID.HasValue ? objProducts.CategoryID.Value.ToString(): "",
                                            objProducts.QuantityPerUnit,
                                            objProducts.UnitPrice.HasValue ? objProducts.UnitPrice.Value.ToString(): "",
                                            objProducts.UnitsInStock.HasValue ? objProducts.UnitsInStock.Value.ToString(): "",
                                            objProducts.UnitsOnOrder.HasValue ? objProducts.UnitsOnOrder.Value.ToString(): "",
                                            objProducts.ReorderLevel.HasValue ? objProducts.ReorderLevel.Value.ToString(): "",
                                            objProducts.Discontinued.ToString()
                             }
                        }).ToArray()
                #endregion
            };

            // The JsonResult serializes the anonymous object, so its property names (total, page,
            // records, rows, i, cell) are what the grid reads.
            return new JsonResult(jsonData);
        } 
    }
}
