/*
 * Backs a product form whose submit saves nothing. A GET sets the return URL to the index page. A
 * valid post returns a redirect, and an invalid post shows the form again with its validation
 * messages. The product and the two drop-down lists are bound from posted form data, and none of
 * them is loaded from the API here.
 */
using NwndEntFwkWaAPI.Models;
using NwndEntFwkWaAPI.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWa.PartialModels;

namespace NwndEntFwkWa.Pages
{
    public class Products_UnboundModel : PageModel
    {
        public CrudOperation Operation;

        [BindProperty()]
        public Products Products{ get; set; } 
        [BindProperty()]
        public string ReturnUrl { get; set; }
        
        [BindProperty()]
        public List<Suppliers> SuppliersDropDownListData { get; set; }
        
        [BindProperty()]
        public List<Categories> CategoriesDropDownListData { get; set; }

        public void OnGet()
        {
            // Fixed on every GET, whatever the caller passed.
            ReturnUrl = "/Index";
        }

        /// <summary>
        /// A valid model only produces a redirect. An invalid one falls through to Page(), which
        /// redisplays the posted values together with their validation messages.
        /// </summary>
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
                    {
                        ModelState.AddModelError(string.Empty, ex.InnerException.Message);
                    }
                    else
                    {
                        ModelState.AddModelError(string.Empty, ex.Message);
                    }
                }
            }

            return Page();
        }
    }
}
