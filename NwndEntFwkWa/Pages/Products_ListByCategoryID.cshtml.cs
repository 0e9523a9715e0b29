/*
 * Lists products filtered by category. The GET handler only loads the category drop-down data. The
 * grid rows come later from OnGetGridDataByCategoryIDAsync, which the page calls with paging and
 * sort arguments. That handler asks the web API for the record count and one page of products. It
 * then returns JSON holding the total page count, current page, record count and one id-plus-cells
 * row per product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWa;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.Models;

namespace NwndEntFwkWa.Pages
{
    public class Products_ListByCategoryIDModel : PageModel
    {
        /// <summary>
        /// Filled only by the GET handler; the grid handler does not set it.
        /// </summary>
        [BindProperty]
        public List<Categories> CategoriesDropDownListData { get; set; }
        [BindProperty]
        public ProductsModel ProductsModel { get; set; }

        public async Task OnGetAsync()
        {
            CategoriesDropDownListData = await GetCategoriesDropDownListDataAsync();
        }

        async Task<List<Suppliers>> GetSuppliersDropDownListDataAsync()
        {
            string responseBody = await Functions.HttpClientGetAsync(
                "SuppliersApi/SelectSuppliersDropDownListData/");
            List<Suppliers> objSuppliersCol = JsonSerializer.Deserialize<List<Suppliers>>(responseBody);

            return objSuppliersCol;
        }

        async Task<List<Categories>> GetCategoriesDropDownListDataAsync()
        {
            string responseBody = await Functions.HttpClientGetAsync(
                "CategoriesApi/SelectCategoriesDropDownListData/");
            List<Categories> objCategoriesCol = JsonSerializer.Deserialize<List<Categories>>(responseBody);

            return objCategoriesCol;
        }

        /// <summary>
        /// Razor Pages routes a request with handler=GridDataByCategoryID here; sidx, sord, rows
        /// and _page are passed to the API unchanged as query values.
        /// </summary>
        public async Task<IActionResult> OnGetGridDataByCategoryIDAsync(
            string sidx, string sord, int _page, int rows, int? categoryID)
        {
            // this method returns Json to populate a grid. It is called from the
            // Products_ListByCategoryID.cshtml page

            string responseBody1 = await Functions.HttpClientGetAsync(
                "ProductsApi/GetRecordCountByCategoryID/" + categoryID);
            int totalRecords = JsonSerializer.Deserialize<int>(responseBody1);

            List<Products> objProductsCol = null;

            // A null categoryID concatenates as an empty string, so both requests then carry no
            // category value.
            string responseBody2 = await Functions.HttpClientGetAsync(
                "ProductsApi/SelectSkipAndTakeByCategoryID/?rows=" + rows + "&page=" + _page +
                "&sidx=" + sidx + "&sord=" + sord + "&categoryID=" + categoryID);

            // An empty body leaves the list null; the result then reports zero records and zero
            // pages even when the count request above returned more.
            if (!string.IsNullOrEmpty(responseBody2))
                objProductsCol = JsonSerializer.Deserialize<List<Products>>(responseBody2);

            // Rounds up so a partial last page counts, e.g. 23 records with rows 10 gives 2.3 and
            // so 3 pages.
            int totalPages = (int)Math.Ceiling((float)totalRecords / (float)rows);

            // An empty grid result: an object with no rows.
            if (objProductsCol == null)
                return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });

            var jsonData = new
            {
                total = totalPages,
                page = _page,
                records = totalRecords,
                rows = (from objProducts in objProductsCol
                        select new
                        {
                            // Cell values follow a fixed column order, ProductID first and
                            // Discontinued last; nullable numbers without a value become empty
                            // strings.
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
                     }}).ToArray()
            };

            return new JsonResult(jsonData);
        }
    }
}
