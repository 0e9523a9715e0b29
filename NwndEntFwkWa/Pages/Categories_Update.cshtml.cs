/*
 * Lets a user edit one category. A GET reads the category from the web API by its id. It hands
 * that category, the return URL and an UPDATE operation to the shared add/edit partial model that
 * the page renders. A POST takes the Categories object bound from the form, saves it through
 * CategoriesFunctions.AddOrEditAsync and redirects back to ReturnUrl. If model validation fails or
 * the save throws, the error goes into ModelState and the page is rebuilt for the same id.
 */
using System;
using System.Threading.Tasks;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWa;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.Domain;

namespace NwndEntFwkWa.Pages
{
    public class Categories_UpdateModel : PageModel
    {
        [BindProperty]
        public Categories Categories { get; set; }
        [BindProperty]
        public string ReturnUrl { get; set; }
        public PartialModels.AddEditCategoriesPartialModel PartialModel { get; set; }

        public async Task OnGetAsync(int id, string returnUrl)
        {
            await LoadPageAsync(id, returnUrl);
        }

        /// <summary>
        /// Also called after a failed POST; the partial then gets the record as the API returns it,
        /// not the values the user posted.
        /// </summary>
        public async Task<PageResult> LoadPageAsync(int id, string returnUrl)
        {
            Categories objCategories = await GetCategoriesByPrimaryKeyAsync(id);

            PartialModels.AddEditCategoriesPartialModel model = 
                new PartialModels.AddEditCategoriesPartialModel();
            model.Operation = CrudOperation.UPDATE;
            model.ReturnUrl = returnUrl;
            model.Categories = objCategories;
            PartialModel = model;

            // Copied to the bound property so the form posts it back and the POST can redirect to
            // it.
            ReturnUrl = returnUrl;

            return Page();
        }

        public async Task<IActionResult> OnPostUpdateAsync()
        {
            if (ModelState.IsValid)
            {
                try
                {
                    await CategoriesFunctions.AddOrEditAsync(
                        Categories, CrudOperation.UPDATE, false);

                    return RedirectToPage(ReturnUrl);
                }
                catch (Exception ex)
                {
                    // display an error on the page if we encounter an exception
                    if (ex.InnerException != null)
                        ModelState.AddModelError("", ex.InnerException.Message);
                    else
                        ModelState.AddModelError("", ex.Message);
                }
            }

            // if we get here, something must have failed, so reload the page
            return await LoadPageAsync(Categories.CategoryID, ReturnUrl);
        }

        async Task<Categories> GetCategoriesByPrimaryKeyAsync(
            int categoryID)
        {
            string responseBody = await Functions.HttpClientGetAsync(
                "CategoriesApi/SelectByPrimaryKey/" + categoryID);
            Categories objCategories = JsonSerializer.Deserialize<Categories>(responseBody);

            return objCategories;
        }
    }
}
