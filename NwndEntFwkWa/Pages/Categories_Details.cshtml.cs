/*
 * Fetches one category by primary key from the CategoriesApi service, deserializes the JSON into
 * Categories and exposes it with the caller's return URL for a details page, answering 404 when no
 * record comes back.
 */
using System;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

using NwndEntFwkWaAPI.BusinessObject;

namespace NwndEntFwkWa.Pages
{
    public class Categories_DetailsModel : PageModel
    {
        #region Properties

		[BindProperty]
        public Categories Categories { get; set; }
        
        [BindProperty]
        public string ReturnUrl { get; set; }

        public async Task<IActionResult> OnGetAsync(int id, string returnUrl)
        {
            await LoadPageAsync(id, returnUrl);
            // LoadPageAsync leaves Categories null when the API body is empty, so that case
            // becomes NotFound instead of a page render.
            return Categories == null ? NotFound() : Page();
        }

        public async Task LoadPageAsync(int id, string returnUrl)
        {
            // Get the object from the data layer
            Categories objCategories = await GetCategoriesByPrimaryKeyAsync(id);
            Categories = objCategories; // Pass the object to the page
            ReturnUrl = returnUrl;
        }

        #endregion

        #region Data Access Methods

        // Get the object from the data layer
        private async Task<Categories> GetCategoriesByPrimaryKeyAsync(int categoryID)
        {
            string responseBody = await Functions.HttpClientGetAsync("CategoriesApi/SelectByPrimaryKey/" + categoryID.ToString());
            // An empty body means no record, and the null returned here is what drives the 404 in
            // OnGetAsync.
            if (string.IsNullOrEmpty(responseBody)) return null;
            Categories objCategories = System.Text.Json.JsonSerializer.Deserialize<Categories>(responseBody);
            return objCategories;
        }

        #endregion
    }
}
