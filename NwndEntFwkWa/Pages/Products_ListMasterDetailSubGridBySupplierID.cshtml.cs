/*
 * Answers a grid's data requests by fetching a record count and then one page of rows from a web
 * API through HttpClientGetAsync. It reshapes the result into the JSON the grid's pager reads:
 * total pages, current page, record count, and rows that each carry an id and a positional array
 * of cell strings. One handler pages suppliers with sorting only. The other pages products,
 * narrowed by rules parsed from a JSON filters string. Free-text query values pass through
 * EncodeQueryValue before they are concatenated into the request path.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWa;
using NwndEntFwkWaAPI.BusinessObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using static NwndEntFwkWa.Functions;

namespace NwndEntFwkWa.Pages
{
    public class Products_ListMasterDetailSubGridBySupplierIDModel : PageModel
    {
        /// <summary>
        /// Paging and sorting go straight to the suppliers API, which does its own skip and take.
        /// The count is unfiltered, so records always reflects the whole supplier table.
        /// </summary>
        public async Task<IActionResult> OnGetGridDataAsync(string sidx, string sord, int _page, int rows)
        {
            // Get the number of total records
            var responseBody = await HttpClientGetAsync("SuppliersApi/GetRecordCount/");

            // A body that is empty or not a JSON number makes Deserialize throw, so a failed count
            // call ends the request with an exception rather than an empty grid.
            int totalRecords = JsonSerializer.Deserialize<int>(responseBody);

            List<Suppliers> objSuppliersCol = null;

            // Only sidx and sord are escaped; rows and _page are integers, so their text cannot
            // break the query string.
            responseBody = await HttpClientGetAsync("SuppliersApi/SelectSkipAndTake/?rows=" + rows.ToString() + "&page=" + _page.ToString() + "&sidx=" + EncodeQueryValue(sidx) + "&sord=" + EncodeQueryValue(sord));

            // An empty body leaves the collection null, which selects the all-zero reply below.
            if (!string.IsNullOrEmpty(responseBody))
                objSuppliersCol = JsonSerializer.Deserialize<List<Suppliers>>(responseBody);


            // Rounds up so a partial last page still counts, e.g. 45 records at 10 rows gives 4.5,
            // which becomes 5 pages.
            int totalPages = (int)System.Math.Ceiling((float)totalRecords / (float)rows);

            // The computed page count is discarded here; the grid receives zeros and no rows.
            if (objSuppliersCol == null)
                return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });

            // Cell strings are positional, so their order must match the grid's column order.
            var jsonData = new
            {
                total = totalPages,
                page = _page,
                records = totalRecords,
                rows = (from objSuppliers in objSuppliersCol
                        select new
                        {
                            // The row id is SupplierID, the same value the products handler
                            // accepts as its supplierid filter rule.
                            id = objSuppliers.SupplierID,
                            cell = new string[] {
        					    objSuppliers.SupplierID.ToString(),
        					    objSuppliers.CompanyName,
        					    objSuppliers.ContactName,
        					    objSuppliers.ContactTitle,
        					    objSuppliers.Address,
        					    objSuppliers.City,
        					    objSuppliers.Region1,
        					    objSuppliers.PostalCode,
        					    objSuppliers.Country,
        					    objSuppliers.Phone,
        					    objSuppliers.Fax,
        					    objSuppliers.HomePage
        				    }
                        }).ToArray()
            };

            return new JsonResult(jsonData);
        }

        /// <summary>
        /// Expects filters shaped as an object with a rules array, each rule holding field and
        /// data. An empty filters string sends every filter empty, so the API applies no narrowing.
        /// </summary>
        public async Task<IActionResult> OnGetGridDataWithFiltersAsync(string _search, string nd, int rows, int _page, string sidx, string sord, string filters = "")
        {
            // Data of -1 on a numeric field means "no filter", letting the grid offer an "all"
            // choice; the values are cleared after the rule loop.
            var noFilterValue = -1;

            // Null or empty values stand for an unused filter and travel as "name=" in the query.
            int? productID = null;
            string productName = string.Empty;
            int? supplierID = null;
            int? categoryID = null;
            string quantityPerUnit = string.Empty;
            decimal? unitPrice = null;
            short? unitsInStock = null;
            short? unitsOnOrder = null;
            short? reorderLevel = null;
            bool? discontinued = null;
            if (!string.IsNullOrEmpty(filters))
            {
                // A filters object without a rules key throws KeyNotFoundException on the lookup
                // below.
                var jsonResult = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(filters);

                foreach (var rule in jsonResult["rules"])
                {
                    // Field names match case-insensitively and unknown fields are ignored. If a
                    // field repeats, the last rule's data wins.
                    if (rule["field"].Value.ToLower() == "productid")
                    {
                        // Non-numeric data makes Convert throw FormatException, which fails the
                        // whole request.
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
                        // Convert.ToBoolean accepts only "true" or "false" in any case. There is
                        // no -1 sentinel here, so a discontinued filter can only be removed by
                        // omitting its rule.
                        discontinued = Convert.ToBoolean(rule["data"].Value);
                    }

                }

                // For example, a productid rule with data "-1" parses to -1, becomes null, and is
                // sent as "productID=".
                productID = (productID == noFilterValue ? null : productID);
                supplierID = (supplierID == noFilterValue ? null : supplierID);
                categoryID = (categoryID == noFilterValue ? null : categoryID);
                // The int sentinel is promoted to decimal for the comparison, so data such as
                // "-1.00" is also treated as no filter.
                unitPrice = (unitPrice == noFilterValue ? null : unitPrice);
                unitsInStock = (unitsInStock == noFilterValue ? null : unitsInStock);
                unitsOnOrder = (unitsOnOrder == noFilterValue ? null : unitsOnOrder);
                reorderLevel = (reorderLevel == noFilterValue ? null : reorderLevel);
            }


            // Determine the record where to start
            var startRowIndex = (_page * rows) - rows;

            // Get the number of total records
            // Null values concatenate as empty strings, so an unused filter is sent as "name=".
            // The count and the page query must carry identical filters, or the pager's total will
            // not match the rows.
            var responseBody = await HttpClientGetAsync("ProductsApi/GetRecordCountDynamicWhere/?productID=" + productID +
            "&productName=" + EncodeQueryValue(productName) +
            "&supplierID=" + supplierID +
            "&categoryID=" + categoryID +
            "&quantityPerUnit=" + EncodeQueryValue(quantityPerUnit) +
            "&unitPrice=" + unitPrice +
            "&unitsInStock=" + unitsInStock +
            "&unitsOnOrder=" + unitsOnOrder +
            "&reorderLevel=" + reorderLevel +
            "&discontinued=" + discontinued);

            // Parsed the same way as the supplier count, so a bad body throws.
            int totalRecords = JsonSerializer.Deserialize<int>(responseBody);

            List<Products> objProductsCol = null;


            // The filters must match the count query above. startRowIndex turns the page number
            // into a zero-based offset, e.g. page 3 at 10 rows starts at 20. Sort column and
            // direction are joined into one escaped value such as "ProductName asc".
            responseBody = await HttpClientGetAsync("ProductsApi/SelectSkipAndTakeDynamicWhere/?productID=" + productID +
            "&productName=" + EncodeQueryValue(productName) +
            "&supplierID=" + supplierID +
            "&categoryID=" + categoryID +
            "&quantityPerUnit=" + EncodeQueryValue(quantityPerUnit) +
            "&unitPrice=" + unitPrice +
            "&unitsInStock=" + unitsInStock +
            "&unitsOnOrder=" + unitsOnOrder +
            "&reorderLevel=" + reorderLevel +
            "&discontinued=" + discontinued +
            "&rows=" + rows + "&startRowIndex=" + startRowIndex + "&sortByExpression=" + EncodeQueryValue(sidx + " " + sord));

            if (!string.IsNullOrEmpty(responseBody))
                objProductsCol = JsonSerializer.Deserialize<List<Products>>(responseBody);

            // Same round-up as the supplier grid, here over the filtered count.
            int totalPages = (int)System.Math.Ceiling((float)totalRecords / (float)rows);

            if (objProductsCol == null)
                return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });

            var jsonData = new
            {
                total = totalPages,
                page = _page,
                records = totalRecords,
                rows = (from objProducts in objProductsCol
                        select new
                        {
                            // Nullable product fields become empty strings, so every cell is
                            // non-null text in column order.
                            id = objProducts.ProductID,
                            cell = new string[] {
        					    objProducts.ProductID.ToString(),
        					    objProducts.ProductName,
        					    (objProducts.SupplierID != null)?objProducts.SupplierID.Value.ToString():"",
        					    (objProducts.CategoryID != null)?objProducts.CategoryID.Value.ToString():"",
        					    objProducts.QuantityPerUnit,
        					    (objProducts.UnitPrice != null)?objProducts.UnitPrice.Value.ToString():"",
        					    (objProducts.UnitsInStock != null)?objProducts.UnitsInStock.Value.ToString():"",
        					    (objProducts.UnitsOnOrder != null)?objProducts.UnitsOnOrder.Value.ToString():"",
        					    (objProducts.ReorderLevel != null)?objProducts.ReorderLevel.Value.ToString():"",
        					    objProducts.Discontinued.ToString()
        				    }
                        }).ToArray()
            };

            return new JsonResult(jsonData);
        }

        /// <summary>
        /// A null value becomes an empty string, so concatenation yields "name=". Otherwise
        /// EscapeDataString percent-encodes reserved characters, e.g. "A&amp;B" becomes "A%26B", so
        /// a value cannot split the query into extra parameters.
        /// </summary>
        private static string EncodeQueryValue(string value)
        {
            return value == null ? string.Empty : Uri.EscapeDataString(value);
        }
    }
}
