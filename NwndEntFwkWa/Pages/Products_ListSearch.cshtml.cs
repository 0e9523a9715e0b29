/*
 * Serves a products list page backed by a remote web API. The page GET loads the supplier and
 * category dropdown lists. A separate handler answers grid requests with paging, sorting and
 * optional filter parameters. It turns the filters into nullable values, with -1 meaning "no
 * filter". It then asks the API for the matching row count, then for one page of rows using the
 * same filter query string. Finally it shapes the result into a JSON object holding total pages,
 * current page, record count and rows.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text.Json;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWaAPI.BusinessObject;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NwndEntFwkWa.Pages
{
    /// <summary>
    /// Page model whose two list properties hold dropdown data only after OnGetAsync has run; the
    /// grid handler does not touch them.
    /// </summary>
    public class Products_ListSearchModel : PageModel
    {
        /// <summary>
        /// Bound on POST as well, but on GET both lists come from the API calls in OnGetAsync.
        /// </summary>
        [BindProperty]
        public List<Suppliers> SuppliersDropDownListData { get; set; }
        [BindProperty]
        public List<Categories> CategoriesDropDownListData { get; set; }

        /// <summary>
        /// The two API calls are awaited one after the other, not in parallel; a failure in the
        /// suppliers call means the categories call never runs.
        /// </summary>
        public async Task OnGetAsync()
        {
            SuppliersDropDownListData = await GetSuppliersDropDownListDataAsync();
            CategoriesDropDownListData = await GetCategoriesDropDownListDataAsync();
        }

        /// <summary>
        /// Uses System.Text.Json with default options, so JSON property names must match the
        /// Suppliers property names in case, or those properties stay at their defaults.
        /// </summary>
        private async Task<List<Suppliers>> GetSuppliersDropDownListDataAsync()
        {
            //API call
            string responseBody = await Functions.HttpClientGetAsync("SuppliersApi/SelectSuppliersDropDownListData/");
            //Deserialize a JSON object to a database object
            List<Suppliers> objSuppliersCol = System.Text.Json.JsonSerializer.Deserialize<List<Suppliers>>(responseBody);
            return objSuppliersCol;
        }

        /// <summary>
        /// Same pattern as the suppliers call; a JSON body of null yields a null list.
        /// </summary>
        private async Task<List<Categories>> GetCategoriesDropDownListDataAsync()
        {
            //API call
            string responseBody = await Functions.HttpClientGetAsync("CategoriesApi/SelectCategoriesDropDownListData/");
            //Deserialize a JSON object to a database object
            List<Categories> objCategoriesCol = System.Text.Json.JsonSerializer.Deserialize<List<Categories>>(responseBody);
            return objCategoriesCol;
        }

        /// <summary>
        /// Reached as the GridDataWithFilters handler of this page. The rows parameter is the page
        /// size and _page is 1-based, as the start-row arithmetic below assumes.
        /// </summary>
        public async Task<IActionResult> OnGetGridDataWithFiltersAsync(string _search, string nd, int rows, int _page, string sidx, string sord, string filters = "")
        {
            // A dropdown or numeric filter value of -1 means "all" and is turned back into null
            // after parsing.
            int noFilterValue = -1;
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

			// With no filters every criterion stays null or empty, so both API calls return
			// unfiltered results.
			if (!string.IsNullOrEmpty(filters))
            {
                // Newtonsoft gives dynamic JSON tokens here, so rule["field"].Value reads the raw
                // string and rule["data"].Value the raw value; a missing "rules" key throws.
                var jsonResult = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(filters);
                foreach (var rule in jsonResult["rules"])
                {
                    // Field names are matched case-insensitively. An unknown field is ignored, a
                    // ProductID that is not a number matches no row (0), and other data that does
                    // not convert to the field's type throws and fails the request.
                    if (rule["field"].Value.ToLower() == "productid")
                        productID = int.TryParse(Convert.ToString(rule["data"].Value), out int parsedID) ? parsedID : 0;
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

                // The decimal unitPrice compares equal to -1 as -1.00. Strings and discontinued
                // have no sentinel and are sent as given.
                if (productID == noFilterValue) productID = null;
                if (supplierID == noFilterValue) supplierID = null;
                if (categoryID == noFilterValue) categoryID = null;
                if (unitPrice == noFilterValue) unitPrice = null;
                if (unitsInStock == noFilterValue) unitsInStock = null;
                if (unitsOnOrder == noFilterValue) unitsOnOrder = null;
                if (reorderLevel == noFilterValue) reorderLevel = null;
            }

            // Zero-based offset of the first row, e.g. page 3 with 10 rows gives 30 - 10 = 20.
            int startRowIndex = (_page * rows) - rows;

            //API call
            string responseBody = await Functions.HttpClientGetAsync("ProductsApi/GetRecordCountDynamicWhere/?productID=" + productID + "&productName=" + Uri.EscapeDataString(productName ?? string.Empty) + "&supplierID=" + supplierID + "&categoryID=" + categoryID + "&quantityPerUnit=" + Uri.EscapeDataString(quantityPerUnit ?? string.Empty) + "&unitPrice=" + unitPrice + "&unitsInStock=" + unitsInStock + "&unitsOnOrder=" + unitsOnOrder + "&reorderLevel=" + reorderLevel + "&discontinued=" + discontinued);
            // Null criteria are concatenated as empty strings, so the count request sends, e.g.,
            // "supplierID=&". The response is a bare JSON integer.
            int totalRecords = System.Text.Json.JsonSerializer.Deserialize<Int32>(responseBody);
            // Stays null unless the page request returns a non-empty body.
            List<Products> objProductsCol = null;
            //API call
            StringBuilder URIStr = new StringBuilder("ProductsApi/SelectSkipAndTakeDynamicWhere/?productID=" + productID + "&productName=" + Uri.EscapeDataString(productName ?? string.Empty) + "&supplierID=" + supplierID + "&categoryID=" + categoryID + "&quantityPerUnit=" + Uri.EscapeDataString(quantityPerUnit ?? string.Empty) + "&unitPrice=" + unitPrice + "&unitsInStock=" + unitsInStock + "&unitsOnOrder=" + unitsOnOrder + "&reorderLevel=" + reorderLevel + "&discontinued=" + discontinued);
            // The page request reuses the count request's filter string so both see the same rows,
            // then adds paging and sorting.
            URIStr.Append("&rows=");
            URIStr.Append(rows);
            URIStr.Append("&startRowIndex=");
            URIStr.Append(startRowIndex);
            URIStr.Append("&sortByExpression=");
            URIStr.Append(Uri.EscapeDataString(sidx ?? string.Empty));
            // Builds sortByExpression as column, space, direction, e.g. "ProductName asc".
            URIStr.Append(" ");
            URIStr.Append(Uri.EscapeDataString(sord ?? string.Empty));

            responseBody = await Functions.HttpClientGetAsync(URIStr.ToString());
            if (!string.IsNullOrEmpty(responseBody))
                objProductsCol = System.Text.Json.JsonSerializer.Deserialize<List<Products>>(responseBody);

            // Rounds up so a partial last page counts, e.g. 45 records at 10 rows gives 4.5, then
            // 5 pages.
            int totalPages = (int)Math.Ceiling((float)totalRecords / (float)rows);
            // When the page call comes back empty, the grid gets an empty result.
            if (objProductsCol == null) return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });

            // Shapes the reply as total, page, records and rows, each row carrying an id and a
            // cell array.
            var jsonData = new
            {
                total = totalPages,
                page = _page,
                records = totalRecords,
                rows = (
                    from objProducts in objProductsCol
                    select new
                    {
                        // The cell values must stay in the same order as the grid's columns. Null
                        // nullable fields become empty strings.
                        id = objProducts.ProductID,
                        cell = new string[] {
                        objProducts.ProductID.ToString(),objProducts.ProductName,objProducts.SupplierID.HasValue?objProducts.SupplierID.Value.ToString():"",objProducts.CategoryID.HasValue?objProducts.CategoryID.Value.ToString():"",objProducts.QuantityPerUnit,objProducts.UnitPrice.HasValue?objProducts.UnitPrice.Value.ToString():"",objProducts.UnitsInStock.HasValue?objProducts.UnitsInStock.Value.ToString():"",objProducts.UnitsOnOrder.HasValue?objProducts.UnitsOnOrder.Value.ToString():"",objProducts.ReorderLevel.HasValue?objProducts.ReorderLevel.Value.ToString():"",objProducts.Discontinued.ToString()                        }
                    }).ToArray()
            };
            // Serialized with the application's JSON settings for JsonResult.
            return new JsonResult(jsonData);
        }
    }
}
