/*
 * Shows a form for adding a category: a GET prepares the add-mode partial model, and a POST saves
 * the bound category, then redirects to the return URL or redisplays the form with the error.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWa.PartialModels;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.Domain;

namespace NwndEntFwkWa.Pages
{
    public class Categories_AddModel : PageModel
    {

        [BindProperty]
        public Categories Categories { get; set; }
        /// <summary>
        /// Bound on post, so the return URL set by the GET comes back to OnPostAddAsync.
        /// </summary>
        [BindProperty]
        public string ReturnUrl { get; set; }

        public AddEditCategoriesPartialModel PartialModel { get; set; }

        public void OnGet(string returnUrl)
        {
            LoadPage(returnUrl);

        }

        /// <summary>
        /// PartialModel is not bound, so it is rebuilt here on every request, including a failed
        /// post.
        /// </summary>
        private PageResult LoadPage(string returnUrl)
        {
            PartialModel = new AddEditCategoriesPartialModel
            {
                Operation = CrudOperation.Add,
                ReturnUrl = returnUrl
            };
            ReturnUrl = returnUrl;
            return Page();
        }

        public async Task<IActionResult> OnPostAddAsync()
        {
            if (ModelState.IsValid)
            {
                try
                {
                    await CategoriesFunctions.AddOrEditAsync(Categories, CrudOperation.Add, false);
                    return RedirectToPage(ReturnUrl);
                }
                catch (Exception ex)
                {
                    // Prefers the inner exception's message; the empty key makes it a model-wide
                    // error, not tied to a field.
                    if (ex.InnerException != null) ModelState.AddModelError("", ex.InnerException.Message);
                    else ModelState.AddModelError("", ex.Message);
                }
            }
            return LoadPage(ReturnUrl); 
        }


    }
}
