/*
 * Razor Pages handlers that return JSON for a client-side jqGrid. One handler pages through
 * categories, and the other pages through products narrowed by jqGrid search rules. Each handler
 * makes two calls to the web API through Functions.HttpClientGetAsync, first for a record count
 * and then for one page of rows. The count and the page size give the page total. Rows are
 * flattened into an id plus a string array of cells, and an empty page response becomes a zeroed
 * result with null rows.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Configuration;
using NwndEntFwkWaAPI.BusinessObject;
using Microsoft.AspNetCore.Http;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Newtonsoft;
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace NwndEntFwkWa.Pages
{
	public class Products_ListMasterDetailSubGridByCategoryIDModel : PageModel
	{
		/// <summary>
		/// Razor Pages routes this handler as handler=GridData. The page number and page size go to
		/// the API unchanged, so the API does the skip arithmetic itself.
		/// </summary>
		public async Task<IActionResult> OnGetGridDataAsync(string sidx, string sord, int _page, int rows)
		{
			// Get the total count of records
			string responseBody1 = await Functions.HttpClientGetAsync("CategoriesApi/GetRecordCount/");
			// The count body must be a bare JSON number; any other content makes Deserialize throw
			// a JsonException.
			int totalRecords = System.Text.Json.JsonSerializer.Deserialize<int>(responseBody1);

			// Get the block of records (considering paging),
			//// also take care of sorting (if any).
			List<Categories> objCategoriesCol = null;
			// Null sidx or sord becomes an empty string, so every query key is still sent, just
			// with an empty value.
			string responseBody2 = await Functions.HttpClientGetAsync("CategoriesApi/SelectSkipAndTake/?" +
				"rows=" + rows.ToString() + "&page=" + _page.ToString() +
				"&sidx=" + Uri.EscapeDataString(sidx ?? String.Empty) + "&sord=" + Uri.EscapeDataString(sord ?? String.Empty));
			if (!string.IsNullOrEmpty(responseBody2))
				objCategoriesCol = System.Text.Json.JsonSerializer.Deserialize<List<Categories>>(responseBody2);

			// Calculate the total pages
			int totalPages = (int)Math.Ceiling((float)totalRecords / (float)rows);

			// Return an error if there are no records returned
			if (objCategoriesCol == null)
			{
				// Only an empty body reaches this branch; a body of "[]" deserializes to an empty
				// list and falls through with zero rows.
				return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });
			}

			// Return the object required by the client-side jqGrid
			var jsonData = new
			{
				total = totalPages,
				page = _page,
				records = totalRecords,
				rows = objCategoriesCol.Select(objCategories => new
				{
					id = objCategories.CategoryID,
					cell = new[] { objCategories.CategoryID.ToString(), objCategories.CategoryName, objCategories.Description }
				}).ToArray()
			};

			// The page total is the count divided by the page size, rounded up: 23 records at 10
			// rows gives 2.3, which becomes 3 pages.
			return new JsonResult(jsonData);
		}


		/// <summary>
		/// filters holds jqGrid's JSON search object, whose "rules" array has one object per
		/// column, each with a "field" and a "data" value.
		/// </summary>
		public async Task<IActionResult> OnGetGridDataWithFiltersAsync(string _search, string nd, int rows, int _page,
				string sidx, string sord, string filters = "")
		{
			// A numeric filter equal to -1 is cleared to null after parsing, so -1 means no filter
			// for that column.
			int noFilterValue = -1;
			// Construct where statement
			int? productID = null;
			// Unset filters start as null, or as an empty string for text columns, and either form
			// reaches the API as an empty parameter.
			string productName = String.Empty;
			int? supplierID = null;
			int? categoryID = null;
			string quantityPerUnit = String.Empty;
			decimal? unitPrice = null;
			short? unitsInStock = null;
			short? unitsOnOrder = null;
			short? reorderLevel = null;
			bool? discontinued = null;
			if (!string.IsNullOrEmpty(filters))
			{
				// Newtonsoft leaves nested values as JSON tokens, so the rules are read through
				// dynamic. If the "rules" key is missing, the dictionary lookup throws.
				var jsonResult = JsonConvert.DeserializeObject<Dictionary<string, object>>(filters);
				foreach (dynamic rule in (dynamic)jsonResult["rules"])
				{
					// Field names are lowercased before the match. A rule naming no known field is
					// skipped, and a second rule for the same field overwrites the first.
					if (rule["field"].Value.ToLower() == "productid")
					{
						// Convert throws a FormatException when the data is not a number, and that
						// exception escapes the handler.
						productID = Convert.ToInt32(rule["data"].Value);
					}
					if (rule["field"].Value.ToLower() == "productname")
					{
						productName = rule["data"].Value;
					}
					if (rule["field"].Value.ToLower() == "supplierid")
					{
						supplierID = Convert.ToInt32(rule["data"].Value);
					}
					if (rule["field"].Value.ToLower() == "categoryid")
					{
						categoryID = Convert.ToInt32(rule["data"].Value);
					}
					if (rule["field"].Value.ToLower() == "quantityperunit")
					{
						quantityPerUnit = rule["data"].Value;
					}
					if (rule["field"].Value.ToLower() == "unitprice")
					{
						unitPrice = Convert.ToDecimal(rule["data"].Value);
					}
					if (rule["field"].Value.ToLower() == "unitsinstock")
					{
						unitsInStock = Convert.ToInt16(rule["data"].Value);
					}
					if (rule["field"].Value.ToLower() == "unitsonorder")
					{
						unitsOnOrder = Convert.ToInt16(rule["data"].Value);
					}
					if (rule["field"].Value.ToLower() == "reorderlevel")
					{
						reorderLevel = Convert.ToInt16(rule["data"].Value);
					}
					if (rule["field"].Value.ToLower() == "discontinued")
					{
						// No -1 check applies here, so this filter is cleared only when it is
						// absent.
						discontinued = Convert.ToBoolean(rule["data"].Value);
					}
				} // end of for

				// Handle null values
				if (productID == noFilterValue) productID = null;
				if (supplierID == noFilterValue) supplierID = null;
				if (categoryID == noFilterValue) categoryID = null;
				// The int sentinel is implicitly converted to decimal for this comparison, so a
				// unit price of exactly -1 is cleared.
				if (unitPrice == noFilterValue) unitPrice = null;
				if (unitsInStock == noFilterValue) unitsInStock = null;
				if (unitsOnOrder == noFilterValue) unitsOnOrder = null;
				if (reorderLevel == noFilterValue) reorderLevel = null;
			} // end of if

			// Get the total count of records
			// A null nullable turns into an empty string, so unset filters go out as empty
			// parameters. This query matches the page query below, so the count and the rows
			// agree.
			string responseBody1 = await Functions.HttpClientGetAsync("ProductsApi/GetRecordCountDynamicWhere/" +
					"?productID=" + productID.ToString() + "&productName=" + Uri.EscapeDataString(productName ?? String.Empty) +
					"&supplierID=" + supplierID.ToString() + "&categoryID=" + categoryID.ToString() +
					"&quantityPerUnit=" + Uri.EscapeDataString(quantityPerUnit ?? String.Empty) + "&unitPrice=" + unitPrice.ToString() +
					"&unitsInStock=" + unitsInStock.ToString() + "&unitsOnOrder=" + unitsOnOrder.ToString() +
					"&reorderLevel=" + reorderLevel.ToString() + "&discontinued=" + discontinued.ToString());
			int totalRecords = System.Text.Json.JsonSerializer.Deserialize<int>(responseBody1);

			// Get the block of records(considering paging)
			int startRowIndex = _page * rows - rows;
			List<Products> objProductsCol = null;
			// The start index is zero-based: page 3 at 10 rows gives 3*10-10 = 20. The sort
			// expression joins sidx and sord with a space, for example "ProductName desc".
			string responseBody2 = await Functions.HttpClientGetAsync("ProductsApi/SelectSkipAndTakeDynamicWhere/" +
					"?productID=" + productID.ToString() + "&productName=" + Uri.EscapeDataString(productName ?? String.Empty) +
					"&supplierID=" + supplierID.ToString() + "&categoryID=" + categoryID.ToString() +
					"&quantityPerUnit=" + Uri.EscapeDataString(quantityPerUnit ?? String.Empty) + "&unitPrice=" + unitPrice.ToString() +
					"&unitsInStock=" + unitsInStock.ToString() + "&unitsOnOrder=" + unitsOnOrder.ToString() +
					"&reorderLevel=" + reorderLevel.ToString() + "&discontinued=" + discontinued.ToString() +
					"&rows=" + rows.ToString() + "&startRowIndex=" + startRowIndex.ToString() +
					"&sortByExpression=" + Uri.EscapeDataString(sidx + " " + sord));
			// An empty body leaves the list null, which triggers the zeroed result below.
			if (!string.IsNullOrEmpty(responseBody2))
				objProductsCol = System.Text.Json.JsonSerializer.Deserialize<List<Products>>(responseBody2);

			// Calculate the total pages
			int totalPages = (int)Math.Ceiling((float)totalRecords / (float)rows);

			// Return an error if there are no records returned
			if (objProductsCol == null)
			{
				return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });
			}

			// Return the object required by the client-side jqGrid
			var jsonData = new
			{
				total = totalPages,
				page = _page,
				records = totalRecords,
				rows = objProductsCol.Select(objProducts => new
				{
					id = objProducts.ProductID,
					cell = new[] { objProducts.ProductID.ToString(), objProducts.ProductName,
						objProducts.SupplierID.HasValue ? objProducts.SupplierID.Value.ToString() : "",
						objProducts.CategoryID.HasValue ? objProducts.CategoryID.Value.ToString() : "",
						objProducts.QuantityPerUnit, objProducts.UnitPrice.HasValue ? objProducts.UnitPrice.Value.ToString() : "",
						objProducts.UnitsInStock.HasValue ? objProducts.UnitsInStock.Value.ToString() : "",
						objProducts.UnitsOnOrder.HasValue ? objProducts.UnitsOnOrder.Value.ToString() : "",
						objProducts.ReorderLevel.HasValue ? objProducts.ReorderLevel.Value.ToString() : "",
						objProducts.Discontinued.ToString() }
				}).ToArray()
			};

			// Cell order must match the grid's column order. Null nullable columns are sent as
			// empty strings, so the client never receives a JSON null in a cell.
			return new JsonResult(jsonData);
		}
	}
}
