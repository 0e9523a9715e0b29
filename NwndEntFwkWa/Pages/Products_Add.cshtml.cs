/*
 * Lets a user create a product. A GET builds the shared add/edit partial model in CREATE mode,
 * with supplier and category drop-down lists fetched from the web API and no product set. A POST
 * saves the bound Products through ProductsFunctions.AddOrEditAsync and redirects to ReturnUrl. On
 * invalid state or an exception it stores the message in ModelState and rebuilds the page,
 * fetching both lists again because they are not posted back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWa;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.Domain;

namespace NwndEntFwkWa.Pages
{
    public class Products_AddModel : PageModel
    {
        [BindProperty]
        public Products Products { get; set; }
        [BindProperty]
        public string ReturnUrl { get; set; }
        public PartialModels.AddEditProductsPartialModel PartialModel { get; set; }

        public async Task OnGetAsync(string returnUrl)
        {
            await LoadPageAsync(returnUrl);
        }

        async Task<PageResult> LoadPageAsync(string returnUrl)
        {
            PartialModels.AddEditProductsPartialModel model =
                new PartialModels.AddEditProductsPartialModel();

            // Both lists come from the API on every load, including the reload after a failed
            // POST.
            model.SuppliersDropDownListData = await GetSuppliersDropDownListDataAsync();

            model.CategoriesDropDownListData = await GetCategoriesDropDownListDataAsync();

            model.Operation = CrudOperation.CREATE;
            model.ReturnUrl = returnUrl;
            PartialModel = model;

            // Kept on the page model so the form posts it back for the redirect after a successful
            // save.
            ReturnUrl = returnUrl;

            return Page();
        }

        public async Task<IActionResult> OnPostAddAsync()
        {
            if (ModelState.IsValid)
            {
                try
                {
                    await ProductsFunctions.AddOrEditAsync(Products, CrudOperation.CREATE, false);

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
            return await LoadPageAsync(ReturnUrl);
        }

        /// <summary>
        /// Deserializes the API response into the full list the partial uses for its supplier
        /// drop-down; the category query below works the same way.
        /// </summary>
        async Task<List<Suppliers>> GetSuppliersDropDownListDataAsync()
        {
            string responseBody = await Functions.HttpClientGetAsync(
                "SuppliersApi/SelectSuppliersDropDownListData/");
            List<Suppliers> objSuppliersCol = JsonSerializer.Deserialize<List<Suppliers>>(responseBody);

            return objSuppliersCol;
        }

        async Task<List<Categories>> GetCategoriesDropDownListDataAsync()
        {
            string responseBody = await Functions.HttpClientGetAsync(
                "CategoriesApi/SelectCategoriesDropDownListData/");
            List<Categories> objCategoriesCol = JsonSerializer.Deserialize<List<Categories>>(responseBody);

            return objCategoriesCol;
        }
    }
}
