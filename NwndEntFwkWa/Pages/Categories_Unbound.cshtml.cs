/*
 * Handles an unbound category form: GET sets ReturnUrl to /Index, and a valid submit redirects to
 * this page, while an invalid one re-renders the form with model errors.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.Domain;

namespace NwndEntFwkWa.Pages
{
    public class Categories_UnboundModel : PageModel
    {
        [BindProperty]
        public Categories Categories { get; set; }

        [BindProperty]
        public string ReturnUrl { get; set; }

        public CrudOperation Operation;

        public void OnGet()
        {
            ReturnUrl = "/Index";
        }

        public IActionResult OnPostSubmit()
        {
            if (ModelState.IsValid)
            {
                try {
                    // An empty page name redirects to the current page, so a successful post ends
                    // with a fresh GET.
                    return RedirectToPage("");
                } catch (Exception ex) {
                    // An inner exception's message replaces the outer one, and the empty key makes
                    // it a model-level error.
                    if (ex.InnerException != null)
                        ModelState.AddModelError("", ex.InnerException.Message);
                    else
                        ModelState.AddModelError("", ex.Message);
                }
            }

            // If we fall out of the prior if conditional, there's a problem to return to this form.
            return Page();
        }
    }
}
