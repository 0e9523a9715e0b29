/*
 * Backs the read-only detail page for one supplier. A GET fetches the supplier from the API by id
 * and stores it along with the return URL. It answers with 404 when the lookup gives nothing back.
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
    public class Suppliers_DetailsModel : PageModel
    {
        #region Properties

        [BindProperty()]
        public Suppliers Suppliers { get; set; }

        [BindProperty()]
        public string ReturnUrl { get; set; }

        #endregion

        #region Methods

        #region OnGet...

        public async System.Threading.Tasks.Task<IActionResult> OnGetAsync(int id, string returnUrl)
        {
            await LoadPageAsync(id, returnUrl);
            // The lookup gives null for an empty body or a JSON null. For example, an id that no
            // row has gives an empty response, then null, and so a 404.
            return Suppliers == null ? NotFound() : Page();
        }

        #endregion

        #region LoadPage...

        /// <summary>
        /// This method only sets properties and returns no result, so each caller chooses the
        /// response.
        /// </summary>
        public async System.Threading.Tasks.Task LoadPageAsync(int id, string returnUrl)
        {
            // Setup the Suppliers object
            var objSuppliers = await GetSuppliersByPrimaryKeyAsync(id);

            // Suppliers can be null here, and OnGetAsync checks for that before rendering.
            Suppliers = objSuppliers;
            ReturnUrl = returnUrl;
        }

        #endregion

        #region Supporting methods...

        #region GetSuppliersByPrimaryKeyAsync...

        private async Task<Suppliers> GetSuppliersByPrimaryKeyAsync(int supplierID)
        {
            string responseBody = await Functions.HttpClientGetAsync("SuppliersApi/SelectByPrimaryKey/" + supplierID.ToString());
            // An empty response, for an id that no row has, gives null.
            if (string.IsNullOrEmpty(responseBody)) return null;
            // A body holding the JSON literal null also gives null here; a body that is not valid
            // JSON makes JsonSerializer throw.
            Suppliers objSuppliers = JsonSerializer.Deserialize<Suppliers>(responseBody);

            return objSuppliers;
        }

        #endregion

        #endregion

        #endregion
    }
}
