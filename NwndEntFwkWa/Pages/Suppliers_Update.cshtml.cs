/*
 * Edits one supplier record through a web API. A GET reads the supplier by id over HTTP and wraps
 * it, with the UPDATE operation and the return address, in the partial model. A valid post sends
 * the bound Suppliers to SuppliersFunctions.AddOrEditAsync as an update and then redirects to
 * ReturnUrl. On failure the error message is added to ModelState and the page is rebuilt from the
 * posted SupplierID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Threading.Tasks;
using NwndEntFwkWaAPI.Domain;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWa.PartialModels;
using System.Net.Http;
using System.Text.Json;

namespace NwndEntFwkWa.Pages
{
    public class Suppliers_UpdateModel : PageModel
    {

        [BindProperty]
        public Suppliers Suppliers { get; set ; }

        [BindProperty]
        public string ReturnUrl { get; set; }

        public AddEditSuppliersPartialModel PartialModel { get; set; }

        public async Task OnGetAsync(int id, string returnUrl)
        {
            await LoadPageAsync(id, returnUrl);
        }

        public async Task<PageResult> LoadPageAsync(int id, string returnUrl)
        {
            Suppliers objSuppliers = await GetSuppliersByPrimaryKeyAsync(id);

            AddEditSuppliersPartialModel model = new AddEditSuppliersPartialModel();
            model.Operation = NwndEntFwkWaAPI.Domain.CrudOperation.UPDATE;
            model.ReturnUrl = returnUrl;
            model.Suppliers = objSuppliers;

            PartialModel = model;
            ReturnUrl = returnUrl;

            return Page();
        }

        public async Task<IActionResult> OnPostUpdateAsync()
        {
            if (ModelState.IsValid)
            {
                try
                {
                    await SuppliersFunctions.AddOrEditAsync(this.Suppliers, NwndEntFwkWaAPI.Domain.CrudOperation.UPDATE, false);

                    return RedirectToPage(ReturnUrl);
                }
                catch (Exception ex)
                {
                    // Only the first-level inner message is used; any deeper nesting is not
                    // unwrapped.
                    if (ex.InnerException != null)
                        ModelState.AddModelError("", ex.InnerException.Message);
                    else
                        ModelState.AddModelError("", ex.Message);
                }
            }

            // PartialModel.Suppliers is replaced by the record read again from the API, while the
            // bound Suppliers property keeps the posted values.
            return await LoadPageAsync(Suppliers.SupplierID, ReturnUrl);
        }
        private async Task<Suppliers> GetSuppliersByPrimaryKeyAsync(int supplierID)
        {
            string responseBody = await Functions.HttpClientGetAsync(
            $"SuppliersApi/SelectByPrimaryKey/{supplierID}");
            // Default serializer options are used, so JSON property names must match the Suppliers
            // properties case-sensitively.
            Suppliers objSuppliers = JsonSerializer.Deserialize<Suppliers>(responseBody);

            return objSuppliers;
        }
    }
}
