/*
 * Serves one page of products as JSON for a grid that sorts and pages on the server. The handler
 * first asks the API for the total product count, then asks for one page sorted by sidx and sord.
 * It turns each product into an id plus an ordered array of cell strings, and works out the page
 * total from the count and the page size. When the page request returns an empty body, it sends a
 * zeroed result instead.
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
    public class Products_ListTotalsModel : PageModel
    {
        public async Task<IActionResult> OnGetGridDataWithTotalsAsync(string sidx, string sord, int _page, int rows)
        {
            string responseBody = await Functions.HttpClientGetAsync("ProductsApi/GetRecordCount/");
            int totalRecords = JsonSerializer.Deserialize<int>(responseBody);

            List<Products> objProductsCol = null;
            // sidx and sord are appended to the query string exactly as received, and rows and
            // _page choose which slice the API returns.
            responseBody = await Functions.HttpClientGetAsync("ProductsApi/SelectSkipAndTake/?rows=" + rows.ToString()
                + "&page=" + _page.ToString() + "&sidx=" + sidx + "&sord=" + sord);

            if (!string.IsNullOrEmpty(responseBody))
                objProductsCol = JsonSerializer.Deserialize<List<Products>>(responseBody);

            // Float division keeps the remainder so a partial last page counts. For example, 77
            // records at 10 rows gives 7.7, which rounds up to 8; integer division would give 7.
            int totalPages = (int)Math.Ceiling(totalRecords / (float)rows);

            if (objProductsCol == null)
            {
                // This result is sent only when the page body was empty. All counts are zero here
                // even if totalRecords was not.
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
                            // The cells carry no names, so their position is their meaning: 11
                            // entries in a fixed order. A missing nullable value becomes an empty
                            // string, so no slot is ever skipped.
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
                            objProducts.Discontinued.ToString()
                            }
                        }).ToArray()
            };

            return new JsonResult(jsonData);
        }
    }
}
