/*
 * Backs the add page for a supplier. Both GET and failed posts go through LoadPage. LoadPage
 * builds the partial model for the shared add/edit form in Add mode, with no record and no lookup
 * lists, and stores the return URL. A valid post sends the bound Suppliers as an add and redirects
 * to ReturnUrl. Any failure is recorded in model state and the form is shown again.
 */
using NwndEntFwkWaAPI.Models;
using NwndEntFwkWaAPI.Domain;
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWa.PartialModels;
using System.Threading.Tasks;

namespace NwndEntFwkWa.Pages
{
    public class Suppliers_AddModel : PageModel
    {
        #region Properties

        [BindProperty()]
        public Suppliers Suppliers { get; set; }

        [BindProperty()]
        public string ReturnUrl { get; set; }

        public AddEditSuppliersPartialModel PartialModel { get; set; }

        #endregion

        #region Methods

        #region OnGet...

        /// <summary>
        /// The PageResult from LoadPage is discarded; the void handler still renders the page.
        /// </summary>
        public void OnGet(string returnUrl)
        {
            LoadPage(returnUrl);
        }

        #endregion

        #region LoadPage...

        /// <summary>
        /// No Suppliers instance is set on the partial model, so the form starts empty in Add mode.
        /// </summary>
        private PageResult LoadPage(string returnUrl)
        {
            var model = new AddEditSuppliersPartialModel
            {
                Operation = CrudOperation.Add,
                ReturnUrl = returnUrl,
            };

            PartialModel = model;
            ReturnUrl = returnUrl;

            return Page();
        }

        #endregion

        #region OnPostAddAsync...

        public async Task<IActionResult> OnPostAddAsync()
        {
            // An invalid model skips the add and goes straight to LoadPage at the end.
            if (ModelState.IsValid)
            {
                try
                {
                    await SuppliersFunctions.AddOrEditAsync(Suppliers, CrudOperation.Add, false);
                    // ReturnUrl is the bound form value, so it survives the round trip only if the
                    // form posts it back.
                    return RedirectToPage(ReturnUrl);
                }
                catch (Exception ex)
                {
                    // The inner exception's message is used when there is one, otherwise the outer
                    // message, and it is added as a form-level error.
                    if (ex.InnerException != null)
                    {
                        ModelState.AddModelError(string.Empty, ex.InnerException.Message);
                    }
                    else
                    {
                        ModelState.AddModelError(string.Empty, ex.Message);
                    }
                }
            }

            // The page is rebuilt with an empty partial model, while the model-state errors
            // gathered above are kept.
            return LoadPage(ReturnUrl);
        }

        #endregion

        #endregion
    }
}
