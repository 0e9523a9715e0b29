/*
 * Serves one page of filtered, sorted suppliers as JSON for a client-side grid. The handler reads
 * filter rules from the client's JSON into one variable per column, then calls the web API twice
 * with the same filter parameters: first for the count of matching records, then for one page of
 * rows. The count gives the page total, and the rows are reshaped into id/cell pairs.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using NwndEntFwkWaAPI.BusinessObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace NwndEntFwkWa.Pages
{
    public class Suppliers_ListSearchModel : PageModel
    {
        public void OnGet()
        {
        }

        /// <summary>
        /// Escapes every value placed in the query strings below; null becomes an empty string, so
        /// an unset filter is still sent as an empty parameter instead of throwing.
        /// </summary>
        private static string Encode(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }

        /// <summary>
        /// The handler name selects this method; `_search` and `nd` are not read. `rows` is the
        /// page size, `_page` is the 1-based page number, and `sidx`/`sord` are the sort column and
        /// direction.
        /// </summary>
        public async Task<IActionResult> OnGetGridDataWithFiltersAsync(String _search, string nd, Int32 rows, Int32 _page, string sidx, string sord, string filters = "")
        {
            // Null means no ID filter; `SupplierID.ToString()` on null yields an empty string, so
            // the API receives an empty `supplierID` value.
            int? SupplierID = null;
            string CompanyName = string.Empty;
            string ContactName = string.Empty;
            string ContactTitle = string.Empty;
            string Address = string.Empty;
            string City = string.Empty;
            string Region1 = string.Empty;
            string PostalCode = string.Empty;
            string Country = string.Empty;
            string Phone = string.Empty;
            string Fax = string.Empty;

            //machine formatted into a dynamic
            if (!string.IsNullOrEmpty(filters))
            {
                // `filters` must be a JSON object with a "rules" array whose items carry "field"
                // and "data"; without a "rules" key the dictionary lookup throws.
                Dictionary<string, dynamic> jsonResult = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(filters);

                foreach (dynamic rule in jsonResult["rules"])
                {
                    // Field names are matched case-insensitively, unknown fields are ignored, and
                    // a later rule for the same field overwrites an earlier one. Non-numeric ID
                    // text becomes 0 rather than failing.
                    if (rule["field"].Value.ToLower() == "supplierid")
                        SupplierID = int.TryParse(Convert.ToString(rule["data"].Value), out int parsedID) ? parsedID : 0;
                    if (rule["field"].Value.ToLower() == "companyname")
                        CompanyName = rule["data"].Value;
                    if (rule["field"].Value.ToLower() == "contactname")
                        ContactName = rule["data"].Value;
                    if (rule["field"].Value.ToLower() == "contacttitle")
                        ContactTitle = rule["data"].Value;
                    if (rule["field"].Value.ToLower() == "address")
                        Address = rule["data"].Value;
                    if (rule["field"].Value.ToLower() == "city")
                        City = rule["data"].Value;
                    if (rule["field"].Value.ToLower() == "region1")
                        Region1 = rule["data"].Value;
                    if (rule["field"].Value.ToLower() == "postalcode")
                        PostalCode = rule["data"].Value;
                    if (rule["field"].Value.ToLower() == "country")
                        Country = rule["data"].Value;
                    if (rule["field"].Value.ToLower() == "phone")
                        Phone = rule["data"].Value;
                    if (rule["field"].Value.ToLower() == "fax")
                        Fax = rule["data"].Value;
                }

                // A supplier ID of -1 is treated the same as no ID filter.
                if (SupplierID == -1)
                    SupplierID = null;
            }

            // Rows to skip before this page, e.g. page 3 with 10 rows gives 30 - 10 = 20.
            int startRowIndex = ((_page * rows) - rows);//calculate the starting position of the rows

            //first table this will return the count of records to be displayed
            string responseBody = await Functions.HttpClientGetAsync("SuppliersApi/GetRecordCountDynamicWhere/?supplierID=" + SupplierID.ToString() + "&companyName=" + Encode(CompanyName) + "&contactName=" + Encode(ContactName) + "&contactTitle=" + Encode(ContactTitle) + "&address=" + Encode(Address) + "&city=" + Encode(City) + "&region1=" + Encode(Region1) + "&postalCode=" + Encode(PostalCode) + "&country=" + Encode(Country) + "&phone=" + Encode(Phone) + "&fax=" + Encode(Fax));
            // The count endpoint's body must be a bare JSON integer.
            int totalRecords = System.Text.Json.JsonSerializer.Deserialize<int>(responseBody);

            //second table - this will return the data to be displayed 
            List<Suppliers> objSuppliersCol = null;

            // The sort column and direction are joined by a space, e.g. "CompanyName asc", and
            // sent as one encoded parameter.
            responseBody = await Functions.HttpClientGetAsync("SuppliersApi/SelectSkipAndTakeDynamicWhere/?supplierID=" + SupplierID.ToString() + "&companyName=" + Encode(CompanyName) + "&contactName=" + Encode(ContactName) + "&contactTitle=" + Encode(ContactTitle) + "&address=" + Encode(Address) + "&city=" + Encode(City) + "&region1=" + Encode(Region1) + "&postalCode=" + Encode(PostalCode) + "&country=" + Encode(Country) + "&phone=" + Encode(Phone) + "&fax=" + Encode(Fax) + "&rows=" + rows + "&startRowIndex=" + startRowIndex + "&sortByExpression=" + Encode(sidx + " " + sord));
            if (!string.IsNullOrEmpty(responseBody) )
                objSuppliersCol = System.Text.Json.JsonSerializer.Deserialize<List<Suppliers>>(responseBody);

            // Rounds up so a partial last page counts, e.g. 25 records at 10 rows gives 2.5, then
            // 3 pages.
            int totalPages = (Int32)Math.Ceiling((float)totalRecords / (float)rows);//calculate total pages
            // An empty body from the data call produces an empty grid with all counts zero, even
            // when the count call found records.
            if (objSuppliersCol == null)
                return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });

            var jsonData = new
            {
                total = totalPages,
                page = _page,
                records = totalRecords,
                rows = (from objSuppliers in objSuppliersCol
                        select new
                        {
                            // The cell order must match the grid's column order; HomePage is sent
                            // last even though no filter covers it.
                            id = objSuppliers.SupplierID,
                            cell = new string[] { objSuppliers.SupplierID.ToString(), objSuppliers.CompanyName, objSuppliers.ContactName, objSuppliers.ContactTitle, objSuppliers.Address, objSuppliers.City, objSuppliers.Region1, objSuppliers.PostalCode, objSuppliers.Country, objSuppliers.Phone, objSuppliers.Fax, objSuppliers.HomePage }
                        }).ToArray()
            };
            return new JsonResult(jsonData);
         
        }
    }
}
