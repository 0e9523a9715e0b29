/*
 * Sends a Suppliers record to the web API as JSON for an insert or an update. The CRUD operation
 * picks the endpoint, and the HTTP outcome is turned into an MVC action result.
 */
using Microsoft.AspNetCore.Mvc;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.Domain;
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace NwndEntFwkWa
{
    public class SuppliersFunctions
    {
        /// <summary>
        /// The private constructor stops instances from being created outside the class, so callers
        /// use the static method.
        /// </summary>
        SuppliersFunctions()
        {

        }

        internal static async Task<IActionResult> AddOrEditAsync(Suppliers model, CrudOperation operation, bool isForListInlineOrListCrud = false)
        {
            string serializedModel = JsonSerializer.Serialize(model);
            // Concatenating a bool yields "True" or "False", e.g.
            // "SuppliersApi/Insert?isForListInlineOrListCrud=False"; any operation other than
            // Update keeps Insert.
            string webApiUrl = "SuppliersApi/Insert?isForListInlineOrListCrud=" + isForListInlineOrListCrud;
            if (operation == CrudOperation.Update)
                webApiUrl = "SuppliersApi/Update?isForListInlineOrListCrud=" + isForListInlineOrListCrud;
            // A non-success status already throws inside HttpClientPostAsync, carrying the status
            // code, reason and request text.
            HttpResponseMessage response = await Functions.HttpClientPostAsync(webApiUrl, serializedModel);
            if (response != null)
            {
                if (response.IsSuccessStatusCode)
                    return new OkResult();
                throw new Exception("Error Status Code: " + response.StatusCode + " Error Reason: " + response.ReasonPhrase + " Error Message: " + response.RequestMessage.ToString());
            }
            return new BadRequestResult();
        }
    }
}
