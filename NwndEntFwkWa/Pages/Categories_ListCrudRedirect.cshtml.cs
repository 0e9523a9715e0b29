/*
 * Serves a jqGrid list-and-delete screen for categories by relaying requests to the CategoriesApi
 * service. OnPostRemoveAsync forwards a single delete and reports success as JSON true or failure
 * as a 400 that carries the upstream reason. OnGetGridDataAsync makes two independent calls, one
 * for the total record count and one for the requested page, then shapes them into the
 * total/page/records/rows object jqGrid reads. The class keeps no state between requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.Domain;

namespace NwndEntFwkWa.Pages
{
    public class Categories_ListCrudRedirectModel : PageModel
    {
        #region Handler Methods

        #region OnPostDelete - Called by ListCrud.js

        /// <summary>
        /// The id comes from the client script and is appended to the delete route unchanged; any
        /// non-success status from the API, such as a 404 or 500, reaches the browser as a 400.
        /// </summary>
        public async Task<IActionResult> OnPostRemoveAsync(int id)
        {
            // Returns: HttpResponseMessage or null
            var response = await Functions.HttpClientDeleteAsync("CategoriesApi/Delete/" + id.ToString());

            // A null response from the delete helper falls through to a bare 400 with no reason
            // text.
            if (response != null)
            {
                if (response.IsSuccessStatusCode == true)
                    // NOTES: JsonResult is a form of ActionResult
                    return new JsonResult(true); // Indicate success. A true object will execute the JavaScript function to reload the grid
                else
                    // Error Condition - Get the Bad Request description from the response and send it back to the calling function
                    return BadRequest(response.ReasonPhrase);
            }
            else
                return BadRequest();
        }
        #endregion

        #region OnGetGridDataAsync - Called by jqGrid	
        public async Task<IActionResult> OnGetGridDataAsync(string sidx, string sord,
                    int _page, int rows)
        {
            // _count or rows (int) - Set the number or rows to pass back
            // _page (int) - Passed in by jqGrid, tells the page number being requested in order to set the SKIP
            // sidx (string) - Passed in by jqGrid, tells the field to sort on
            // sord (string) - Passed in by jqGrid, tells the sort order

            #region Get the Total Records

            string responseBody = await Functions.HttpClientGetAsync("CategoriesApi/GetRecordCount/");
            // The count is fetched apart from the page slice, so totals and rows come from two
            // requests; e.g. 23 records with rows=10 gives Math.Ceiling(2.3) = 3 pages, and the
            // float cast is what makes a partial last page count.
            int totalRecords = System.Text.Json.JsonSerializer.Deserialize<int>(responseBody);

            #endregion

            #region Get ObjColl (as List<T>, or IEnumerable<T> or other Linq methods

            // Stays null when the page request returns an empty body, and that null selects the
            // empty-grid reply below.
            List<Categories> objCategoriesCol = null;
            // Example: https://localhost:44371/CategoriesApi/SelectSkipAndTake/?rows=5&page=1&sidx=CategoryID&sord=asc
            var uri = "CategoriesApi/SelectSkipAndTake/?rows=" + rows.ToString()
                                + "&page=" + _page.ToString()
                                + "&sidx=" + sidx + "&sord=" + sord;
            string responseBody2 = await Functions.HttpClientGetAsync(uri);
            if (!String.IsNullOrEmpty(responseBody2))
                objCategoriesCol = System.Text.Json.JsonSerializer.Deserialize<List<Categories>>(responseBody2);

            #endregion

            #region JSON Result for the GridData

            // Calculate total pages
            int totalPages = (int)Math.Ceiling((float)totalRecords / (float)rows);

            // With no page data the grid is told there are zero records and zero pages, whatever
            // count was fetched above.
            if (objCategoriesCol == null)
            {
                return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });
            }
            // NOTES: JsonResult is a form of ActionResult
            var jsonData = new // Note: Case is pertinent here.
            {
                total = totalPages, // We calulated this above using: Math.Ceiling((float)totalRecords / (float)rows)
                page = _page, // The 'page' is passed in from the grid
                records = totalRecords, // Retrieved above from GetRecordCount
                rows = (from objCategories in objCategoriesCol // objColl is the object with all the data (e.g. List<T>, or IEnumerable<T> or other Linq methods)
                       select new
                       {
                           // id becomes the grid row's key, kept apart from the cell array whose
                           // entries fill the visible columns in order: ID, name, description.
                           id = objCategories.CategoryID, // The CategoryID (i.e. the Primary Key) must be returned for the Edit Link
                           cell = new string[] // Array of strings, one for each column that uses field information from the Select Method
                   {
                        objCategories.CategoryID.ToString(), // Always get the CategoryID (i.e. the Primary Key) so we can use it with an Edit link or button
                        objCategories.CategoryName, 
                        objCategories.Description
                   }
                   }).ToArray()
            };
            return new JsonResult(jsonData);
            #endregion
        }
        #endregion

        #endregion
    }
}
