/*
 * Serves one page of products as JSON for a grid that groups rows by category. The grouping clause
 * is first removed from the sort expression. Then the total product count and one sorted page are
 * fetched from the API. Each product becomes an id plus an ordered array of cell strings, ending
 * with its category name. The page total comes from the count and the page size, and an empty page
 * body gives a zeroed result.
 */
using NwndEntFwkWaAPI.Models;
using NwndEntFwkWaAPI.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWa.PartialModels;
using System.Threading.Tasks;

namespace NwndEntFwkWa.Pages
{
    public class Products_ListTotalsGroupedByCategoryIDModel : PageModel
    {
        public async Task<IActionResult> OnGetGridDataTotalsGroupedByCategoryIDAsync(string sidx, string sord, int _page, int rows)
        {
            // Replace removes the exact, case-sensitive text wherever it appears. For example,
            // "CategoryName asc, UnitPrice" becomes "UnitPrice". If the clause is absent, sidx
            // passes through unchanged.
            string groupBy = "CategoryName asc, ";
            sidx = sidx.Replace(groupBy, "");

            string responseBody = await Functions.HttpClientGetAsync("ProductsApi/GetRecordCount/");
            int totalRecords = JsonSerializer.Deserialize<int>(responseBody);

            List<Products> objProductsCol = null;
            responseBody = await Functions.HttpClientGetAsync("ProductsApi/SelectSkipAndTake/?rows=" + rows.ToString()
                + "&page=" + _page.ToString() + "&sidx=" + sidx + "&sord=" + sord);

            if (!string.IsNullOrEmpty(responseBody))
                objProductsCol = JsonSerializer.Deserialize<List<Products>>(responseBody);

            // Rounds up so a partial last page counts: 77 records at 20 rows gives 3.85, which
            // becomes 4.
            int totalPages = (int)Math.Ceiling(totalRecords / (float)rows);

            if (objProductsCol == null)
            {
                // Sent when the page body was empty; every count is zero regardless of
                // totalRecords.
                return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });
            }

            var jsonData = new
            {
                total = totalPages,
                page = _page,
                records = totalRecords,
                rows = (from objProducts in objProductsCol
                        select new
                        {
                            // Each row has 12 cells in a fixed order, and missing nullable values
                            // become empty strings. The last cell is the category name, used for
                            // grouping. It is read through the product's Categories member only
                            // when CategoryID has a value, and is an empty string otherwise.
                            id = objProducts.ProductID,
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
                            objProducts.Discontinued.ToString(),
                                // child
                                // Categories
                                !objProducts.CategoryID.HasValue ? "" : objProducts.Categories.Value.Result.CategoryName

                            }
                        }).ToArray()
            };

            return new JsonResult(jsonData);
        }
    }
}
