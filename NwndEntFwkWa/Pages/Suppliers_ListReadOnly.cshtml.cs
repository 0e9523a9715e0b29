/*
 * Feeds a supplier grid that only displays data: its single handler fetches the total record count
 * and then one sorted page from SuppliersApi, and merges them into a JSON envelope of total pages,
 * current page, record count and rows.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Text.Json;
using NwndEntFwkWaAPI.BusinessObject;
using System.Collections.Generic;
namespace NwndEntFwkWa.Pages
{
    public class Suppliers_ListReadOnlyModel : PageModel
    {
        public async Task<IActionResult> OnGetGridDataAsync(string sidx, string sord, int _page, int rows)
        {
            string responseBody = await Functions.HttpClientGetAsync("SuppliersApi/GetRecordCount/");
            // The count is taken before the page is read and covers the whole table.
            int totalRecords = JsonSerializer.Deserialize<int>(responseBody);
            List<Suppliers> objSuppliersCol = null;
            responseBody = await Functions.HttpClientGetAsync("SuppliersApi/SelectSkipAndTake/?rows=" + rows.ToString() + "&page=" + _page.ToString() + "&sidx=" + sidx + "&sord=" + sord);
            // An empty body leaves the list null, which selects the zero envelope below.
            if (!string.IsNullOrEmpty(responseBody))
                objSuppliersCol = JsonSerializer.Deserialize<List<Suppliers>>(responseBody);
            // Rounds up, e.g. 25 records at 10 rows gives 3 pages.
            int totalPages = (int)Math.Ceiling((float)totalRecords / (float)rows);

            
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
                               // Key as id plus twelve string columns in this fixed positional
                               // order.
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
