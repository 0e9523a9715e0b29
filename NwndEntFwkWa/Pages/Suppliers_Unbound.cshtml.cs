/*
 * Backs a supplier form page that is not tied to a stored record. A GET sets the return address, a
 * valid Submit post redirects, and an invalid post shows the page again with its validation
 * errors.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWaAPI.Domain;
using NwndEntFwkWaAPI.BusinessObject;

namespace NwndEntFwkWa.Pages
{
    public class Suppliers_UnboundModel : PageModel
    {

        [BindProperty]
        public Suppliers Suppliers { get; set ; }

        [BindProperty]
        public string ReturnUrl { get; set; }

        public NwndEntFwkWaAPI.Domain.CrudOperation Operation;

        public void OnGet()
        {
            // Fixed return target, set only on GET.
            ReturnUrl = "/Index";
        }

        public IActionResult OnPostSubmit()
        {
            if (ModelState.IsValid)
            {
                try
                {
                    return RedirectToPage("");
                }
                catch (Exception ex)
                {
                    if (ex.InnerException != null)
                        ModelState.AddModelError("", ex.InnerException.Message);
                    else
                        ModelState.AddModelError("", ex.Message);
                }
            }

            // Reached when validation fails, so the form re-renders showing the ModelState
            // messages.
            return Page();
        }
    }
}
