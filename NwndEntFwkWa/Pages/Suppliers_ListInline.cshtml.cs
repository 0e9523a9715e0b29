/*
 * Backs an inline-editing supplier grid. Rows are added and updated from JSON text posted by the
 * client, removed by id through SuppliersApi, and read one page at a time as a JSON paging
 * envelope. Add and update deserialize with Newtonsoft and save through
 * SuppliersFunctions.AddOrEditAsync, while delete and grid reads go over HTTP through Functions.
 * OnGet does no work; rows reach the page only through the grid handler.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Text.Json;
using NwndEntFwkWaAPI.BusinessObject;
using System.Collections.Generic;
using Newtonsoft.Json;
using NwndEntFwkWaAPI.Domain;

namespace NwndEntFwkWa.Pages
{
    public class Suppliers_ListInlineModel : PageModel
    {

        public void OnGet()
        {
        }
        public async Task<IActionResult> OnPostRemoveAsync(int id)
        {
            // Success yields JSON true, a failed status yields 400 with the reason phrase, and a
            // null response yields a bare 400.
            var response = await Functions.HttpClientDeleteAsync("SuppliersApi/Delete/" + id.ToString());
            if (response != null)
            {
                if (response.IsSuccessStatusCode) { return new JsonResult(true); } else { return BadRequest(response.ReasonPhrase); }
            }
            else { return BadRequest(); }
        }
        public async Task<IActionResult> OnPostAddAsync(string serializedData)
        {
            Suppliers objSuppliers = JsonConvert.DeserializeObject<Suppliers>(serializedData);
            // Insert is chosen by the CrudOperation value; any exception from deserializing or
            // saving propagates, otherwise the client always gets true.
            await SuppliersFunctions.AddOrEditAsync(objSuppliers, CrudOperation.Insert, true);
            return new JsonResult(true);
        }
        public async Task<IActionResult> OnPostUpdateAsync(int id, string serializedData)
        {
            // A null serializedData makes JsonConvert throw before anything is saved.
            Suppliers objSuppliers = JsonConvert.DeserializeObject<Suppliers>(serializedData);
            await SuppliersFunctions.AddOrEditAsync(objSuppliers, CrudOperation.Update, true);
            return new JsonResult(true);
        }
        public async Task<IActionResult> OnGetGridDataAsync(string sidx, string sord, int _page, int rows)
        {
            // The count is fetched before the page and covers the whole table.
            string responseBody = await Functions.HttpClientGetAsync("SuppliersApi/GetRecordCount/");
            int totalRecords = System.Text.Json.JsonSerializer.Deserialize<int>(responseBody);
            List<Suppliers> objSuppliersCol = null;
            responseBody = await Functions.HttpClientGetAsync("SuppliersApi/SelectSkipAndTake/?rows=" + rows.ToString() + "&page=" + _page.ToString() + "&sidx=" + sidx + "&sord=" + sord);
            if (!string.IsNullOrEmpty(responseBody))
                objSuppliersCol = System.Text.Json.JsonSerializer.Deserialize<List<Suppliers>>(responseBody);
            // E.g. 25 records at 10 rows is 2.5, rounded up to 3 pages.
            int totalPages = (int)Math.Ceiling((float)totalRecords / (float)rows);

            
            // An empty page body leaves the list null and returns the zero envelope with null
            // rows.
            if (objSuppliersCol != null)
            {
                var jsonData = new
                {
                    total = totalPages,
                    page = _page,
                    records = totalRecords,
                    rows = (from objSuppliers in objSuppliersCol
                           select new
                           {
                               // Each row carries its key as id plus the twelve columns as strings
                               // in this fixed order.
                               id = objSuppliers.SupplierID,
                               data = new string[] {
                            objSuppliers.SupplierID.ToString(),objSuppliers.CompanyName,objSuppliers.ContactName,objSuppliers.ContactTitle,objSuppliers.Address,objSuppliers.City,objSuppliers.Region1,objSuppliers.PostalCode,objSuppliers.Country,objSuppliers.Phone,objSuppliers.Fax,objSuppliers.HomePage}
                           }).ToArray()
                };
                return new JsonResult(jsonData);
            }
            else return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });
        }
    }
}
