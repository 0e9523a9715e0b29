/*
 * Serves a page with an inline-editable product grid and forwards every read and write to a
 * separate web API through the Functions and ProductsFunctions helpers. The page GET loads
 * supplier and category lists for the grid's drop-downs. Grid rows arrive later through the
 * GridData handler, which asks the API for a total count and then one sorted page. The Add, Update
 * and Remove post handlers answer with small JSON or BadRequest results for client script rather
 * than rendering the page.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using NwndEntFwkWaAPI.Domain;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.Models;

namespace NwndEntFwkWa.Pages
{
    public class Products_ListInlineModel : PageModel
    {
        /// <summary>
        /// Filled only by OnGetAsync from the suppliers API; the page uses it for drop-down
        /// choices.
        /// </summary>
        [BindProperty]
        public List<Suppliers> SuppliersDropDownListData { get; set; }

        [BindProperty]
        public List<Categories> CategoriesDropDownListData { get; set; }

        /// <summary>
        /// The two lists are awaited one after the other, so a failure in the suppliers call stops
        /// the categories call from running.
        /// </summary>
        public async Task OnGetAsync()
        {
            SuppliersDropDownListData = await GetSuppliersDropDownListDataAsync();
            CategoriesDropDownListData = await GetCategoriesDropDownListDataAsync();
        }

        /// <summary>
        /// A null response gives a BadRequest with no message, and a non-success status gives a
        /// BadRequest carrying the API's reason phrase.
        /// </summary>
        public async Task<IActionResult> OnPostRemoveAsync(int id)
        {
            var response = await Functions.HttpClientDeleteAsync("ProductsApi/Delete/" + id);

            if (response != null)
            {
                if (response.IsSuccessStatusCode)
                    return new JsonResult(true);

                return BadRequest(response.ReasonPhrase);
            }

            return BadRequest();
        }

        /// <summary>
        /// The client sends the row as a JSON string, which Newtonsoft turns into a Products
        /// object; true is returned whenever AddOrEditAsync completes without throwing.
        /// </summary>
        public async Task<IActionResult> OnPostAddAsync(string serializedData)
        {
            Products objProducts = Newtonsoft.Json.JsonConvert.DeserializeObject<Products>(serializedData);

            await ProductsFunctions.AddOrEditAsync(objProducts, CrudOperation.Add, true);

            return new JsonResult(true);
        }

        /// <summary>
        /// Uses the same deserialization as OnPostAddAsync, but passes CrudOperation.Edit.
        /// </summary>
        public async Task<IActionResult> OnPostUpdateAsync(int id, string serializedData)
        {
            Products objProducts = Newtonsoft.Json.JsonConvert.DeserializeObject<Products>(serializedData);

            await ProductsFunctions.AddOrEditAsync(objProducts, CrudOperation.Edit, true);

            return new JsonResult(true);
        }

        private async Task<List<Suppliers>> GetSuppliersDropDownListDataAsync()
        {
            // Parsed with System.Text.Json, unlike the post handlers, which use Newtonsoft.
            string responseBody = await Functions.HttpClientGetAsync("SuppliersApi/SelectSuppliersDropDownListData/");
         
            List<Suppliers> objSuppliersCol = System.Text.Json.JsonSerializer.Deserialize<List<Suppliers>>(responseBody);

            return objSuppliersCol;
        }

        private async Task<List<Categories>> GetCategoriesDropDownListDataAsync()
        {
            string responseBody = await Functions.HttpClientGetAsync("CategoriesApi/SelectCategoriesDropDownListData/");

            List<Categories> objCategoriesCol = System.Text.Json.JsonSerializer.Deserialize<List<Categories>>(responseBody);

            return objCategoriesCol;
        }

        /// <summary>
        /// sidx and sord name the sort column and direction, and _page and rows select the page,
        /// all forwarded to SelectSkipAndTake; the count comes from a separate request.
        /// </summary>
        public async Task<IActionResult> OnGetGridDataAsync(string sidx, string sord, int _page, int rows)
        {      
            string responseBody = await Functions.HttpClientGetAsync("ProductsApi/GetRecordCount/");

            int totalRecords = System.Text.Json.JsonSerializer.Deserialize<int>(responseBody);     

            List<Products> objProductsCol = null; 
     
            responseBody = await Functions.HttpClientGetAsync("ProductsApi/SelectSkipAndTake/?rows=" + rows.ToString() + "&page=" + _page.ToString() + "&sidx=" + sidx + "&sord=" + sord);
           
            // An empty body leaves the list null, which yields the all-zero result below.
            if (!string.IsNullOrEmpty(responseBody))
                objProductsCol = System.Text.Json.JsonSerializer.Deserialize<List<Products>>(responseBody);
          
            // Rounds up so a partial last page counts: 23 records at 10 rows gives 2.3, so 3
            // pages.
            int totalPages = (int)Math.Ceiling((float)totalRecords / (float)rows);           
           
            if (objProductsCol == null)
                return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });

            var jsonData = new
            {
                total = totalPages,
                page = _page,
                records = totalRecords,
                //Assigning data to rows element
                rows = (from objProducts in objProductsCol
                        select new

                        {
                            // The cell strings must keep the grid's column order, and null numeric
                            // fields become empty strings.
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
