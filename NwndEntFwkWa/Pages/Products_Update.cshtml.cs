/*
 * Backs the edit page for a single product. A GET loads the product from the API by id and copies
 * it into a fresh Products object. That copy also gets text copies of three nullable counts.
 * Supplier and category lists are then fetched, and all of it is placed in a partial model for the
 * shared add/edit form. A post binds the edited Products and ReturnUrl, sends an update, and
 * redirects on success; after a validation or save failure, the page is rebuilt from the API using
 * the posted ProductID.
 */
using NwndEntFwkWaAPI.Models;
using NwndEntFwkWaAPI.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWa.PartialModels;
using System.Threading.Tasks;

namespace NwndEntFwkWa.Pages
{
    public class Products_UpdateModel : PageModel
    {
        #region Properties

        [BindProperty()]
        public Products Products { get; set; }

        [BindProperty()]
        public string ReturnUrl { get; set; }

        public AddEditProductsPartialModel PartialModel { get; set; }

        #endregion

        #region Methods

        #region OnGet...

        /// <summary>
        /// The PageResult from LoadPageAsync is discarded here. A Task handler renders the page
        /// anyway once the properties are set.
        /// </summary>
        public async Task OnGetAsync(int id, string returnUrl)
        {
            await LoadPageAsync(id, returnUrl);
        }

        #endregion

        #region LoadPage...

        /// <summary>
        /// This is shared by GET and by failed posts. It makes four API calls in order: the
        /// product, then suppliers, then categories. It fills PartialModel and ReturnUrl before
        /// returning Page().
        /// </summary>
        public async Task<PageResult> LoadPageAsync(int id, string returnUrl)
        {
            // Setup the Products object
            var objProducts = await GetProductsByPrimaryKeyAsync(id);

            // The product is copied field by field into a new object, so only the listed members
            // reach the form.
            Products objProductsTemp = new Products();
            objProductsTemp.ProductID = objProducts.ProductID;
            objProductsTemp.ProductName = objProducts.ProductName;
            objProductsTemp.SupplierID = objProducts.SupplierID;
            objProductsTemp.CategoryID = objProducts.CategoryID;
            objProductsTemp.QuantityPerUnit = objProducts.QuantityPerUnit;
            objProductsTemp.UnitPrice = objProducts.UnitPrice;
            objProductsTemp.UnitsInStock = objProducts.UnitsInStock;
            // The Hidden member holds the count as text, for example 39 becomes "39", and it is
            // null when the count is null. The same rule applies to UnitsOnOrder and ReorderLevel
            // below.
            if (objProducts.UnitsInStock.HasValue)
                objProductsTemp.UnitsInStockHidden = objProducts.UnitsInStock.Value.ToString();
            else
                objProductsTemp.UnitsInStockHidden = null;
            objProductsTemp.UnitsOnOrder = objProducts.UnitsOnOrder;
            if (objProducts.UnitsOnOrder.HasValue)
                objProductsTemp.UnitsOnOrderHidden = objProducts.UnitsOnOrder.Value.ToString();
            else
                objProductsTemp.UnitsOnOrderHidden = null;
            objProductsTemp.ReorderLevel = objProducts.ReorderLevel;
            if (objProducts.ReorderLevel.HasValue)
                objProductsTemp.ReorderLevelHidden = objProducts.ReorderLevel.Value.ToString();
            else
                objProductsTemp.ReorderLevelHidden = null;
            objProductsTemp.Discontinued = objProducts.Discontinued;

            // The two lookup lists are awaited one after the other. Update mode tells the shared
            // partial form how to behave.
            var model = new AddEditProductsPartialModel
            {
                SuppliersDropDownListData = await GetSuppliersDropDownListDataAsync(),
                CategoriesDropDownListData = await GetCategoriesDropDownListDataAsync(),
                Operation = CrudOperation.Update,
                ReturnUrl = returnUrl,
                Products = objProductsTemp,
            };

            PartialModel = model;
            ReturnUrl = returnUrl;

            return Page();
        }

        #endregion

        #region OnPostUpdateAsync...

        public async Task<IActionResult> OnPostUpdateAsync()
        {
            // Validation failures skip the save and go straight to the reload at the end.
            if (ModelState.IsValid)
            {
                try
                {
                    // The bound Products is sent as an update. Any exception thrown is caught
                    // below, so the user sees the form again rather than an error page.
                    await ProductsFunctions.AddOrEditAsync(Products, CrudOperation.Update, false);
                    return RedirectToPage(ReturnUrl);
                }
                catch (Exception ex)
                {
                    // The inner exception's message is used when there is one, otherwise the outer
                    // message. The empty key makes it a form-level error that is not tied to any
                    // field.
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

            // The ProductID and ReturnUrl come from the posted form. The page is rebuilt from the
            // stored record, and the errors gathered in ModelState are kept.
            return await LoadPageAsync(Products.ProductID, ReturnUrl);
        }

        #endregion

        #region Supporting methods...

        #region GetProductsByPrimaryKeyAsync...

        /// <summary>
        /// An empty or non-JSON body makes JsonSerializer throw. A JSON null yields null, which
        /// would fail at the first property copy in LoadPageAsync.
        /// </summary>
        private async Task<Products> GetProductsByPrimaryKeyAsync(int productID)
        {
            string responseBody = await Functions.HttpClientGetAsync("ProductsApi/SelectByPrimaryKey/" + productID.ToString());
            Products objProducts = JsonSerializer.Deserialize<Products>(responseBody);

            return objProducts;
        }

        #endregion

        #region GetSuppliersDropDownListDataAsync...

        /// <summary>
        /// Returns the supplier list for the drop-down, deserialized as is from the API body.
        /// </summary>
        private async Task<List<Suppliers>> GetSuppliersDropDownListDataAsync()
        {
            string responseBody = await Functions.HttpClientGetAsync("SuppliersApi/SelectSuppliersDropDownListData/");
            List<Suppliers> objSuppliersCol = JsonSerializer.Deserialize<List<Suppliers>>(responseBody);

            return objSuppliersCol;
        }

        #endregion

        #region GetCategoriesDropDownListDataAsync...

        /// <summary>
        /// Returns the category list for the drop-down, deserialized as is from the API body.
        /// </summary>
        private async Task<List<Categories>> GetCategoriesDropDownListDataAsync()
        {
            string responseBody = await Functions.HttpClientGetAsync("CategoriesApi/SelectCategoriesDropDownListData/");
            List<Categories> objCategoriesCol = JsonSerializer.Deserialize<List<Categories>>(responseBody);

            return objCategoriesCol;
        }

        #endregion

        #endregion

        #endregion
    }
}
