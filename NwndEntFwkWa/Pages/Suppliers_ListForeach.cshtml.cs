/*
 * Prepares a server-rendered supplier list. Instead of returning JSON, the get handlers fill
 * public properties that the Razor page reads for its table, sort headers and pager. OnGet and
 * OnGetGridData both lead into GetDataAsync. It reads the page size and pager width from
 * Functions, fetches the record count and then one sorted page from SuppliersApi, and stores the
 * results with defaulted sort settings. A separate post handler removes one supplier through the
 * API and reports the result as JSON.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWaAPI.BusinessObject;
using System.Collections.Generic;
using System.Text.Json;
using NwndEntFwkWaAPI.Domain;

namespace NwndEntFwkWa.Pages
{
    public class Suppliers_ListForeachModel : PageModel
    {
        /// <summary>
        /// Null when the API returned an empty body for the requested page.
        /// </summary>
        public List<Suppliers> SuppliersData { get; set; }
        /// <summary>
        /// Each row pairs a property name in column 0 with its display heading in column 1.
        /// </summary>
        public string[,] SuppliersFieldNames { get; set; }

        public string FieldToSort { get; set; }
        /// <summary>
        /// Sort field and order joined by a space, e.g. "City desc", or the bare field when no
        /// order was given.
        /// </summary>
        public string FieldToSortWithOrder { get; set; }
        public string FieldSortOrder { get; set; }

        /// <summary>
        /// First and last page numbers of the pager window, computed by Functions from the current
        /// page, window size and total pages.
        /// </summary>
        public int StartPage { get; set; }
        public int EndPage { get; set; }

        /// <summary>
        /// The current page index
        /// </summary>
        public int CurrentPage { get; set; }

        /// <summary>
        /// Number of pages around current page index
        /// </summary>
        public int NumberOfPagesToShow { get; set; }

        /// <summary>
        /// Total number of pages
        /// </summary>
        public int TotalPages { get; set; }

        /// <summary>
        /// List of fields which are not sortable
        /// </summary>
        public List<string> UnsortableFields { get; set; }

        public async Task OnGet()
        {
            string sidx = string.Empty;
            string sord = string.Empty;
            int currentPage = 1;
            // First visit: no sort and page 1, so the view properties fall back to SupplierID
            // ascending.
            await GetDataAsync(sidx, sord, currentPage);
        }
        public async Task<IActionResult> OnPostRemoveAsync(int id)
        {
            var response = await Functions.HttpClientDeleteAsync("SuppliersApi/Delete/" + id.ToString());
            if (response != null)
            {
                // Success yields JSON true, a failed status yields 400 with the reason phrase, and
                // a null response yields a bare 400.
                if (response.IsSuccessStatusCode)
                {
                    return new JsonResult(true);
                }
                else { return BadRequest(response.ReasonPhrase); }
            }
            else return BadRequest();
        }

        public async Task OnGetGridData(string sidx, string sord, int? _page)
        {
            // Same loading path as OnGet; a null page becomes page 1 inside GetDataAsync.
            await GetDataAsync(sidx, sord, _page);
        }

        public async Task GetDataAsync(string sidx, string sord, int? _page)
        {
            // get all SuppliersData for the current page index and sort expression and order


            int rows = Functions.GetGridNumberOfRows();
            int numberOfPagesToShow = Functions.GetGridNumberOfPagesToShow();
            // A missing page number means page 1; otherwise the nullable's value is used.
            int currentPage = _page == null ? 1 : Convert.ToInt32(_page);
            int startRowIndex = currentPage * rows - rows;
            string responseBody = await Functions.HttpClientGetAsync("SuppliersApi/GetRecordCount/");
            int totalRecords = JsonSerializer.Deserialize<int>(responseBody);
            // Rounded up so a partial last page counts, e.g. 25 records at 10 rows gives 3 pages.
            int totalPages = (int)Math.Ceiling((float)totalRecords / (float)rows);
            List<Suppliers> objSuppliersCol = null;
            // The raw sidx and sord are sent, so on first visit empty strings reach the API; the
            // SupplierID and asc defaults below only change what the view shows.
            responseBody = await Functions.HttpClientGetAsync("SuppliersApi/SelectSkipAndTake/?rows=" + rows.ToString() + "&page=" + currentPage.ToString() + "&sidx=" + sidx + "&sord=" + sord);
            if (!string.IsNullOrEmpty(responseBody))
                objSuppliersCol = JsonSerializer.Deserialize<List<Suppliers>>(responseBody);
            string[,] fieldNames = new string[,] {
                    {"SupplierID","Supplier ID"},
                    {"CompanyName","Company Name"},
                    {"ContactName","Contact Name"},
                    {"ContactTitle","Contact Title"},
                    {"Address","Address"},
                    {"City","City"},
                    {"Region1","Region1"},
                    {"PostalCode","Postal Code"},
                    {"Country","Country"},
                    {"Phone","Phone"},
                    {"Fax","Fax"},
                    {"HomePage","Home Page"}
                                    };

            // Names the fields for which the view is told not to offer sorting.
            List<string> unsortableFields = new List<string> { "HomePage" };

            this.SuppliersData = objSuppliersCol;
            this.SuppliersFieldNames = fieldNames;
            this.TotalPages = totalPages;
            this.CurrentPage = currentPage;
            // With no sidx the view reports SupplierID as the sort field; with no sord it reports
            // asc.
            this.FieldToSort = string.IsNullOrEmpty(sidx) ? "SupplierID" : sidx;
            this.FieldSortOrder = string.IsNullOrEmpty(sord) ? "asc" : sord;
            // Trim drops the trailing space when sidx is set but sord is empty, e.g. "City "
            // becomes "City".
            this.FieldToSortWithOrder = string.IsNullOrEmpty(sidx) ? "SupplierID" : (sidx + " " + sord).Trim();
            this.NumberOfPagesToShow = numberOfPagesToShow;


            // calculate the start and end pages
            this.StartPage = Functions.GetPagerStartPage(currentPage, numberOfPagesToShow);
            // EndPage is computed from StartPage, so StartPage has to be assigned first.
            this.EndPage = Functions.GetPagerEndPage(this.StartPage, numberOfPagesToShow, totalPages);
            this.UnsortableFields = unsortableFields;
        }
    }
}
