using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;

using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.Domain;

namespace NwndEntFwkWa.Pages
{
    public class Categories_ListCrudModel : PageModel
    {
        #region Properties

        // Views properties are displayed in asp-for elements such as Input Tags.
		
        // ViewProperties are bound to properties of the model and placed in the ViewData dictionary. 
		// ViewProperties passed to the Page but not in the Form are auto-detected and added to the Post as form data but must exist in ViewProperties to be set.
        [BindProperty]
        public Categories Categories { get; set; }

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

        public void OnGet()
        {
            SetData();
        }

        #endregion

        #region Add and Update

        #region NOTES
        // Validation.cshtml.cs is in the Razor Class Library.
        // It handles ONLY model validation resulting from data attributes, not validation failures in internal structures.
        // When user input fails model-binding validation with HTTP POST requests, a modal popup message occurs if JavaScript is enabled.
        // In the demo scenario, all fields are set client side using model validation, so we don't get that, but so we need to add [Required] data annotation.
        // Server side validation: 
        // In a Word Doc: 0_DotNetCore_Troubleshooting & Best Practices_ModelState.docx
        //      https://github.com/aspnet/Mvc/issues/9877
        //      https://stackoverflow.com/questions/48026500/asp-net-core-2-modelstate-validation-for-notnullable
        // In a Word Doc: 0_DotNetCore_Razor_Under the hood_Model_Binding.docx
        #endregion

        // Called from ListCrud.js
        public async Task<IActionResult> OnPostAddAsync(string serializedData)
        {
            Categories objCategories = JsonConvert.DeserializeObject<Categories>(serializedData);

            await CategoriesFunctions.AddOrEditAsync(objCategories, CrudOperation.Add, true);
            // NOTES: JsonResult is a form of ActionResult
            return new JsonResult(true);
        }

        // Called from ListCrud.js
        public async Task<IActionResult> OnPostUpdateAsync(string serializedData)
        {
            Categories objCategories = JsonConvert.DeserializeObject<Categories>(serializedData);

            await CategoriesFunctions.AddOrEditAsync(objCategories, CrudOperation.Update, true);
            // NOTES: JsonResult is a form of ActionResult
            return new JsonResult(true);
        }

        #endregion

        #region Delete

        // Called from ListCrud.js
        public async Task<IActionResult> OnPostRemoveAsync(int id)
        {
            // Returns: HttpResponseMessage or null
            var response = await Functions.HttpClientDeleteAsync("CategoriesApi/Delete/" + id.ToString());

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

        #region Helper Methods

        private void SetData()
        {
            Categories = new Categories();
        }

        #endregion

        #endregion

        #region Handler Methods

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
            int totalRecords = System.Text.Json.JsonSerializer.Deserialize<int>(responseBody);

            #endregion

            #region Get ObjColl (as List<T>, or IEnumerable<T> or other Linq methods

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
