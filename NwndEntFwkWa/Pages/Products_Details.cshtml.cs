/*
 * Shows one product. A GET fetches the product from the web API by id and copies it into a new
 * Products object, adding string copies of three nullable counts. It returns 404 when the API
 * gives an empty response.
 */
using System;
using System.Threading.Tasks;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWa;
using NwndEntFwkWaAPI.BusinessObject;

namespace NwndEntFwkWa.Pages
{
    public class Products_DetailsModel : PageModel
    {
        [BindProperty]
        public Products Products { get; set; }
        [BindProperty]
        public string ReturnUrl { get; set; }

        public async Task<IActionResult> OnGetAsync(int id, string returnUrl)
        {
            await LoadPageAsync(id, returnUrl);
            // Products stays null only when the API returned nothing, which becomes a 404 rather
            // than a page with no product.
            return Products == null ? NotFound() : Page();
        }

        public async Task LoadPageAsync(int id, string returnUrl)
        {
            // A missing id gives null and leaves Products unset.
            Products objProducts = await GetProductsByPrimaryKeyAsync(id);
            if (objProducts == null) return;

            // Builds a fresh object field by field rather than exposing the deserialized one; the
            // Hidden fields hold each nullable count as text, e.g. UnitsInStock 39 gives "39" and
            // null stays null.
            Products objProductsTemp = new Products();
            objProductsTemp.ProductID = objProducts.ProductID;
            objProductsTemp.ProductName = objProducts.ProductName;
            objProductsTemp.SupplierID = objProducts.SupplierID;
            objProductsTemp.CategoryID = objProducts.CategoryID;
            objProductsTemp.QuantityPerUnit = objProducts.QuantityPerUnit;
            objProductsTemp.UnitPrice = objProducts.UnitPrice;
            objProductsTemp.UnitsInStock = objProducts.UnitsInStock;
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

            Products = objProductsTemp;

            // Set only on the found path, since the early return above skips it.
            ReturnUrl = returnUrl;
        }

        async Task<Products> GetProductsByPrimaryKeyAsync(
            int productID)
        {
            string responseBody = await Functions.HttpClientGetAsync(
                "ProductsApi/SelectByPrimaryKey/" + productID);
            // An empty body means no such product; returning null here avoids handing an empty
            // string to JsonSerializer, which would throw.
            if (string.IsNullOrEmpty(responseBody)) return null;
            Products objProducts = JsonSerializer.Deserialize<Products>(responseBody);

            return objProducts;
        }
    }
}
