/*
 * Renders a server-side paged category list without a client grid. GetDataAsync asks the
 * CategoriesApi service for the total record count and for one page of rows, then fills the page's
 * bound properties for the view. OnGet loads page 1 with the default sort, and OnGetGridData
 * reloads with the sort field, order and page chosen in the view's paging and header links. Page
 * size and the number of pager buttons come from Functions settings helpers, and Functions also
 * computes the pager window from the current and total pages. OnPostRemoveAsync forwards a single
 * delete to the API and answers with JSON true or a 400.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

using NwndEntFwkWaAPI.BusinessObject;

namespace NwndEntFwkWa.Pages
{
    public class Categories_ListForeachModel : PageModel
    {
        #region Properties
		
		// For loops and foreach loops require an #nullable directive due to the complex expression physicalTable[childColumn] :
		// https://stackoverflow.com/questions/54000372/avoid-property-of-generic-type-t-may-be-null-warnings-checking-an-expression-with
		#pragma warning disable CS8602
		
        public List<Categories> CategoriesData { get; set; }
        
        // The field names can be dynamically set using an array for the columns that are going to be displayed.		
		// For example, select the columns from the Model that are going to be published using a 2D array. 
        public string[,] CategoriesFieldNames { get; set; }

        // Used to preserve current sort information to work with the filter/paging Form
        public string FieldToSort { get; set; }

        /// <summary>
        /// Holds the sort field followed by its order, e.g. "CategoryName desc", or just
        /// "CategoryID" when no field was given.
        /// </summary>
        public string FieldToSortWithOrder { get; set; }

        /// <summary>
        /// Defaults to "asc" when no order is supplied.
        /// </summary>
        public string FieldSortOrder { get; set; }
        
        // Begin - Pagination support variables
        public int StartPage { get; set; } // Used in the view's pagination component

        public int EndPage { get; set; } // Used in the view's pagination component

        /// <summary>
        /// Holds the page actually loaded, after a null requested page has been turned into 1.
        /// </summary>
        public int CurrentPage { get; set; } // Used in the view's pagination component

        public int NumberOfPagesToShow { get; set; } // Get this value from appSettings in Startup.cs. Location of this value may change to site-wide SystemSettings file.
        // End - Pagination support variables
        public int TotalPages { get; set; }

        // For sorting, specify hyperlinks column headers in the listing page that cannot be sorted.
        // To indicate the column CANNOT be sorted (configure as hyperlink), set property isSortable to FALSE in the right column of the FieldNames two-dimensional array:
        //      IMPORTANT!!! If there is a URL in the 2-dimensional array fieldNames, then using the property UnsortableFields will not be relevent
        // For sortable columns, indicate as plain text in fieldNames array

        public List<string> UnsortableFields { get; set; }

        #endregion

        #region Get Page

        // http://www.learnrazorpages.com/razor-pages/handler-methods
        // pattern: OnGetXXX() or OnPostXXX() where XXX is a custom name, for example OnGetAdd() will handle the get request: http://www.contoso.com/MyPage?handler=Add
        // If there's another variable, then e.g.: http://www.contoso.com/MyPage/MyUser/?handler=Add
        // With only int id: http://www.contoso.com/MyPage?Id=7&handler=Add
        // OnGetXxxAsync(int id), where this id is of the type of the primary key of the physical table, is called from the attribute onclick of form validate(). See Index.cshtml.
        // With the NavigationManager approach, Input tags do not participate in validation but are saved in viewmodel. MVC's asp-for attribute does receives validation error messages.
        // Note: the usual NavigationManager approach generates the handler and puts the action attribute for you, but when passing additional data, validate() seems necessary.
        #region OnGet

        public async Task OnGet()
        {
            #region Form Processing
            // Get The FieldToSort (sidx) and FieldSortOrder (sord) from the grid header if present, otherwise take action as below
            string sidx = string.Empty;
            // OnGet takes no parameters, so a first visit always loads page 1, and these blank
            // sort values make GetDataAsync fall back to CategoryID ascending for the view's
            // properties.
            string sord = string.Empty;
            int currentPage = 1;

            #endregion
            await GetDataAsync(sidx, sord, currentPage);
        }

        #endregion

        #region OnPostRemove
        // Called from ListForeach.cshtml
        public async Task<IActionResult> OnPostRemoveAsync(int id)
        {
            // Returns: HttpResponseMessage or null
            var response = await Functions.HttpClientDeleteAsync("CategoriesApi/Delete/" + id.ToString());

            // A null response from the delete helper gives a bare 400; a non-success status gives
            // a 400 with the API's reason phrase, so an upstream 404 also reaches the browser as a
            // 400.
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

        #endregion

        #region Handler Methods

        #region OnGetGridData - Called by ListForeach (Paging)
        /// <summary>
        /// Handles ?handler=GridData requests from the view's paging and sort links; a missing page
        /// parameter binds as null, and GetDataAsync treats that as page 1.
        /// </summary>
        public async Task OnGetGridData(string sidx, string sord, int? _page)
        {
            await GetDataAsync(sidx, sord, _page);
        }
        #endregion

        #region GetData
        // Called from OnGetGridData (through Previous and Next) and from OnGet
        public async Task GetDataAsync(string sidx, string sord, int? _page)
        {
            // Get rows and page from settings
            int rows = Functions.GetGridNumberOfRows(); // Get the number of rows we wish to display per page from appSettings in Startup.cs
            int numberOfPagesToShow = Functions.GetGridNumberOfPagesToShow(); // Get the number of pagination buttons as set in appSettings in Startup.cs
            // A null page means page 1; e.g. _page 3 with 10 rows asks the API for the third slice
            // of ten.
            int currentPage = _page == null ? 1 : Convert.ToInt32(_page);
            int startRowIndex = (currentPage * rows) - rows;

            // If the record count is dynamic, you MUST use Skip(#) to get the subset matching the current page

            #region Get the Total Records for Paging

            string responseBody = await Functions.HttpClientGetAsync("CategoriesApi/GetRecordCount/");
            // e.g. 23 records with 10 rows per page gives Math.Ceiling(2.3) = 3 total pages; the
            // float division is what makes a partial last page count.
            int totalRecords = System.Text.Json.JsonSerializer.Deserialize<int>(responseBody);
            int totalPages = (int)Math.Ceiling((float)totalRecords / (float)rows);

            #endregion

            // SetData Example: https://localhost:44371/CategoriesApi/SelectSkipAndTake/?rows=5&page=1&sidx=CategoryID&sord=asc
            List<Categories> objCategoriesCol = null;
            // sidx and sord are appended as given and are empty on the first load from OnGet.
            var uri = "CategoriesApi/SelectSkipAndTake/?rows=" + rows.ToString()
                    + "&page=" + currentPage.ToString()
                    + "&sidx=" + sidx + "&sord=" + sord;
            string responseBody2 = await Functions.HttpClientGetAsync(uri);
            // An empty body leaves CategoriesData null rather than an empty list.
            if (!String.IsNullOrEmpty(responseBody2))
                objCategoriesCol = System.Text.Json.JsonSerializer.Deserialize<List<Categories>>(responseBody2);

            // Example: Create a 2D array of column names in two columns: Column Name and Display Text
		    // Use a string representing the C# ic alias of the data type of then necessary: {"X.X", "Column Name", "NUM,DAT,TIM,DTI"}
            // Not all rows of the 2D array need to include the third element for data type 
            string[,] fieldNames = new string[,] { { "CategoryID", "Category ID" },
                                                { "CategoryName", "Category Name" },
                                                { "Description", "Description" }
                                                };

            // For sorting, specify hyperlinks column headers in the listing page that cannot be sorted.
            // To indicate the column CANNOT be sorted, set property IsSortable to FALSE in the right column of the FieldNames two-dimensional array:
            //      IMPORTANT!!! If there is a URL in the 2-dimensional array fieldNames, then using the property UnsortableFields will not be relevent
            // For sortable columns, indicate as plain text in fieldNames array

            // The "Description" column is not sortable:
            List<string> unsortableFields = new List<string>();
            unsortableFields.Add("Description");

            // Every property the view reads is set only here, after both API calls have completed.
            CategoriesData = objCategoriesCol;
            CategoriesFieldNames = fieldNames;
            TotalPages = totalPages;
            CurrentPage = currentPage;
            // Blank sort input from OnGet is replaced by CategoryID, so the headers always have a
            // current sort field.
            FieldToSort = String.IsNullOrEmpty(sidx) ? "CategoryID" : sidx;
            FieldSortOrder = String.IsNullOrEmpty(sord) ? "asc" : sord;
            // e.g. sidx "CategoryName" with an empty sord gives "CategoryName " trimmed to
            // "CategoryName", while an empty sidx ignores sord and yields "CategoryID".
            FieldToSortWithOrder = String.IsNullOrEmpty(sidx) ? "CategoryID" : (sidx + " " + sord).Trim();
            NumberOfPagesToShow = numberOfPagesToShow;
            // StartPage must be set before EndPage, because EndPage takes it as input along with
            // the total page count.
            StartPage = Functions.GetPagerStartPage(currentPage, numberOfPagesToShow);
            EndPage = Functions.GetPagerEndPage(StartPage, numberOfPagesToShow, totalPages);
            // The list is rebuilt on every request, so the client cannot change which columns are
            // unsortable.
            UnsortableFields = unsortableFields;
        }
        #endregion

        #endregion
    }
    
        #pragma warning restore CS8602
}
