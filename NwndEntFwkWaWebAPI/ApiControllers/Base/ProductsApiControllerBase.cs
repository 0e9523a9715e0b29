/*
 * Serves product records over HTTP by turning request parameters into calls on ProductsBase, then
 * returning the results or a status code. Insert and Update both go through AddEditProductsAsync,
 * which builds or loads a Products object, copies the model values onto it and saves it, turning
 * any exception into a 400 response. The paging reads turn a one-based page number and a page size
 * into a starting row index. They pass a sort expression that has first been checked by
 * ValidateSortExpression, and on some paths normalized by GetSortExpression. The grid filter
 * endpoint reads a JSON rule list into nullable filter values, where -1 means "no filter" for the
 * numeric ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.BusinessObject.Base;
using NwndEntFwkWaAPI.Domain;
using NwndEntFwkWaAPI.Models;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;

namespace NwndEntFwkWaWebAPI.ApiControllers.Base
{
    public class ProductsApiControllerBase : ControllerBase
    {
        #region Insert
        /// <summary>
        /// The flag is not read from the JSON body. It tells AddEditProductsAsync which unit fields
        /// to copy: the typed values when true, or the string "Hidden" fields when false.
        /// </summary>
        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> Insert([FromBody] ProductsModel model, bool isForListInlineOrListCrud = false)
        {
            return await AddEditProductsAsync(model, CrudOperation.Insert, isForListInlineOrListCrud);
        }
        #endregion

        #region Update
        /// <summary>
        /// Takes the same path as Insert, except that AddEditProductsAsync first loads the stored
        /// row by model.ProductID and then overwrites its fields.
        /// </summary>
        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> Update([FromBody] ProductsModel model, bool isForListInlineOrListCrud = false)
        {
            return await AddEditProductsAsync(model, CrudOperation.Update, isForListInlineOrListCrud);
        }
        #endregion

        #region Delete...
        #region Delete
        [HttpDelete]
        public async System.Threading.Tasks.Task<IActionResult> Delete(int id)
        {
            try
            {
                // Any exception from the delete, whatever its cause, is caught and reported with
                // the same fixed 400 message, so callers cannot tell one failure from another.
                await ProductsBase.DeleteAsync(id);
                return Ok();
            }
            catch (Exception)
            {
                return BadRequest("Error Message: The row could not be deleted.");
            }
        }
        #endregion

        #region DeleteMultiple
        [HttpDelete]
        public async System.Threading.Tasks.Task<IActionResult> DeleteMultiple(string ids)
        {
            try
            {
                // "3,7,12" becomes [3, 7, 12]. An empty token as in "3,,7", a non-numeric token,
                // or a null ids string throws here, before DeleteMultipleAsync is called, and is
                // reported as the 400 below.
                List<int> productIDList = (from x in ids.Split(',') select int.Parse(x)).ToList();

                await ProductsBase.DeleteMultipleAsync(productIDList);
                return Ok();
            }
            catch (Exception)
            {
                return BadRequest("Error Message: The rows could not be deleted.");
            }
        }
        #endregion
        #endregion

        #region Select...
        #region By Table Sorting and Row Paging
        [HttpGet]
        public async System.Threading.Tasks.Task<List<Products>> SelectSkipAndTake(string sidx, string sord, int page, int rows)
        {
            // Turns the one-based page into a zero-based row offset: page 3 with rows 10 gives 30
            // - 10 = 20, so the rows after the first 20 are requested, and page 1 always gives 0.
            var startRowIndex = (page * rows) - rows;
            // sidx and sord are joined with a space, for example "ProductName desc". When both are
            // empty the result is a single space, which ValidateSortExpression returns unchanged
            // because it is whitespace.
            var objProductsCol = await ProductsBase.SelectSkipAndTakeAsync(rows, startRowIndex, ValidateSortExpression(sidx + " " + sord));
            return objProductsCol;
        }
        #endregion

        #region By Table Filtering, Sorting and Row Paging, GRID
        [HttpGet]
        public async System.Threading.Tasks.Task<List<Products>> SelectSkipAndTakeWithFilters(string _search, string nd, int rows, int page, string sidx, string sord, string filters = "") 
        {
            int? productID = null;
            string productName = String.Empty;
            int? supplierID = null;
            int? categoryID = null;
            string quantityPerUnit = String.Empty;
            decimal? unitPrice = null;
            short? unitsInStock = null;
            short? unitsOnOrder = null;
            short? reorderLevel = null;
            bool? discontinued = null;

            // -1 marks a numeric filter that is not applied. After the rule loop it becomes null
            // for each numeric filter, but not for the two strings or for discontinued.
            int noFilterValue = -1;


            // With no filters string, every filter stays null or empty, so only paging and sorting
            // apply.
            if (!String.IsNullOrEmpty(filters))
            {
                // filters must be JSON with a "rules" array whose entries carry "field" and
                // "data". A missing "rules" key throws KeyNotFoundException, which this method
                // does not catch.
                var jsonResult = JsonConvert.DeserializeObject<Dictionary<string, object>>(filters);
                // Each rule is read dynamically, and field names are matched without regard to
                // case through ToLower. A later rule for the same field overwrites an earlier one.
                foreach (dynamic rule in (dynamic)jsonResult["rules"])
                {
                    // Only ProductID uses TryParse, so data it cannot parse becomes 0 instead of
                    // throwing. The other numeric and boolean fields use Convert, which throws on
                    // text such as "abc".
                    if (rule["field"].Value.ToLower() == "productid")
                        productID = int.TryParse(Convert.ToString(rule["data"].Value), out int parsedID) ? parsedID : 0;
                    if (rule["field"].Value.ToLower() == "productname")
                        productName = rule["data"].Value;
                    if (rule["field"].Value.ToLower() == "supplierid")
                        supplierID = Convert.ToInt32(rule["data"].Value);
                    if (rule["field"].Value.ToLower() == "categoryid")
                        categoryID = Convert.ToInt32(rule["data"].Value);
                    if (rule["field"].Value.ToLower() == "quantityperunit")
                        quantityPerUnit = rule["data"].Value;
                    if (rule["field"].Value.ToLower() == "unitprice")
                        unitPrice = Convert.ToDecimal(rule["data"].Value);
                    if (rule["field"].Value.ToLower() == "unitsinstock")
                        unitsInStock = Convert.ToInt16(rule["data"].Value);
                    if (rule["field"].Value.ToLower() == "unitsonorder")
                        unitsOnOrder = Convert.ToInt16(rule["data"].Value);
                    if (rule["field"].Value.ToLower() == "reorderlevel")
                        reorderLevel = Convert.ToInt16(rule["data"].Value);
                    if (rule["field"].Value.ToLower() == "discontinued")
                        discontinued = Convert.ToBoolean(rule["data"].Value);
                }
                // Example: a supplier rule with data "-1" sets supplierID to -1 in the loop and to
                // null here, so no supplier value is passed. unitPrice is compared as decimal -1,
                // and the short fields are widened to int for the comparison.
                productID = (productID == noFilterValue) ? null : productID;
                supplierID = (supplierID == noFilterValue) ? null : supplierID;
                categoryID = (categoryID == noFilterValue) ? null : categoryID;
                unitPrice = (unitPrice == noFilterValue) ? null : unitPrice;
                unitsInStock = (unitsInStock == noFilterValue) ? null : unitsInStock;
                unitsOnOrder = (unitsOnOrder == noFilterValue) ? null : unitsOnOrder;
                reorderLevel = (reorderLevel == noFilterValue) ? null : reorderLevel;
            }
            // Uses the same page-to-offset rule as SelectSkipAndTake: page 2 with rows 25 gives 50
            // - 25 = 25.
            var startRowIndex = (page * rows) - rows;
            var objProductsCol = await ProductsBase.SelectSkipAndTakeDynamicWhereAsync(productID,productName,supplierID,categoryID,quantityPerUnit,unitPrice,unitsInStock,unitsOnOrder,reorderLevel,discontinued,rows, startRowIndex, ValidateSortExpression(sidx + " " + sord));
            return objProductsCol;
        }
        #endregion
        #region By Table Sorting and Row Paging, With Totals
        /// <summary>
        /// The body matches SelectSkipAndTake, so both return the same rows for the same
        /// parameters.
        /// </summary>
        [HttpGet]
        public async System.Threading.Tasks.Task<List<Products>> SelectSkipAndTakeWithTotals(string sidx, string sord, int page, int rows)
        {
            var startRowIndex = (page * rows) - rows;
            var objProductsCol = await ProductsBase.SelectSkipAndTakeAsync(rows, startRowIndex, ValidateSortExpression(sidx + " " + sord));
            return objProductsCol;
        }
        #endregion

        #region By Table Sorting and Row Paging, Grouped, Same Totals
        [HttpGet]
        public async System.Threading.Tasks.Task<List<Products>> SelectSkipAndTakeGroupedBySupplierID(string sidx, string sord, int page, int rows)
        {
            // Removes the grouping prefix from sidx, so "CompanyName asc, ProductName" becomes
            // "ProductName" before sord is appended. Only that exact text is removed, including
            // its case and spacing, and a null sidx throws here.
            var groupBy = "CompanyName asc, ";
            sidx = sidx.Replace(groupBy, "");
            var startRowIndex = (page * rows) - rows;
            var objProductsCol = await ProductsBase.SelectSkipAndTakeAsync(rows, startRowIndex, ValidateSortExpression(sidx + " " + sord));
            return objProductsCol;
        }
        #endregion
        #region By Table Sorting and Row Paging, Grouped, Same Totals
        [HttpGet]
        public async System.Threading.Tasks.Task<List<Products>> SelectSkipAndTakeGroupedByCategoryID(string sidx, string sord, int page, int rows)
        {
            // Works like the SupplierID variant, but removes the "CategoryName asc, " prefix
            // instead.
            var groupBy = "CategoryName asc, ";
            sidx = sidx.Replace(groupBy, "");
            var startRowIndex = (page * rows) - rows;
            var objProductsCol = await ProductsBase.SelectSkipAndTakeAsync(rows, startRowIndex, ValidateSortExpression(sidx + " " + sord));
            return objProductsCol;
        }
        #endregion

        #region By Table Totals, Sorting and Row Paging, Grouped by a FK 
        [HttpGet]
        public async System.Threading.Tasks.Task<List<Products>> SelectSkipAndTakeTotalsGroupedBySupplierID(string sidx, string sord, int page, int rows)
        {
            // Same prefix removal as SelectSkipAndTakeGroupedBySupplierID. From here on the rest
            // of the method is identical to it.
            var groupBy = "CompanyName asc, ";
            sidx = sidx.Replace(groupBy, "");
            var startRowIndex = (page * rows) - rows;
            var objProductsCol = await ProductsBase.SelectSkipAndTakeAsync(rows, startRowIndex, ValidateSortExpression(sidx + " " + sord));
            return objProductsCol;
        }
        #endregion
        #region By Table Totals, Sorting and Row Paging, Grouped by another FK 
        [HttpGet]
        public async System.Threading.Tasks.Task<List<Products>> SelectSkipAndTakeTotalsGroupedByCategoryID(string sidx, string sord, int page, int rows)
        {
            // Same prefix removal as SelectSkipAndTakeGroupedByCategoryID. From here on the rest
            // of the method is identical to it.
            var groupBy = "CategoryName asc, ";
            sidx = sidx.Replace(groupBy, "");
            var startRowIndex = (page * rows) - rows;
            var objProductsCol = await ProductsBase.SelectSkipAndTakeAsync(rows, startRowIndex, ValidateSortExpression(sidx + " " + sord));
            return objProductsCol;
        }
        #endregion

        #region By PrimaryKey
        [HttpGet]
        public async System.Threading.Tasks.Task<Products> SelectByPrimaryKey(int id)
        {
            // Returns whatever SelectByPrimaryKeyAsync produces for the id; no not-found mapping
            // is done here.
            var objProducts = await ProductsBase.SelectByPrimaryKeyAsync(id);
            return objProducts;
        }
        #endregion

        #region Gets...
        #region By Table Record Count
        [HttpGet]
        public async System.Threading.Tasks.Task<int> GetRecordCount()
        {
            return await ProductsBase.GetRecordCountAsync();
        }
        #endregion
        #region By Table Record Count, BySupplierID
        [HttpGet]
        public async System.Threading.Tasks.Task<int> GetRecordCountBySupplierID(int? id)
        {
            // A null id is passed through as it is; how null is counted is left to
            // GetRecordCountBySupplierIDAsync.
            return await ProductsBase.GetRecordCountBySupplierIDAsync(id);
        }
        #endregion
        #region By Table Record Count, ByCategoryID
        [HttpGet]
        public async System.Threading.Tasks.Task<int> GetRecordCountByCategoryID(int? id)
        {
            // A null id is passed through unchanged, in the same way as in
            // GetRecordCountBySupplierID.
            return await ProductsBase.GetRecordCountByCategoryIDAsync(id);
        }
        #endregion
        #region By Table Record Count, Dynamic Where Statement
        [HttpGet]
        public System.Threading.Tasks.Task<int> GetRecordCountDynamicWhere(int? productID, string productName, int? supplierID, int? categoryID, string quantityPerUnit, decimal? unitPrice, short? unitsInStock, short? unitsOnOrder, short? reorderLevel, bool? discontinued)
        {
            // Returns the task without awaiting it, so the framework awaits it and any exception
            // surfaces when the task completes.
            return ProductsBase.GetRecordCountDynamicWhereAsync(productID, productName, supplierID, categoryID, quantityPerUnit, unitPrice, unitsInStock, unitsOnOrder, reorderLevel, discontinued);
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// This overload has no HTTP attribute. It normalizes with GetSortExpression instead of
        /// only validating, so "ProductName asc" becomes "ProductName" and an empty expression
        /// becomes "ProductID".
        /// </summary>
        public async System.Threading.Tasks.Task<List<Products>> SelectSkipAndTake(int rows, int startRowIndex, string sortByExpression)
        {
            sortByExpression = GetSortExpression(sortByExpression);
            return await ProductsBase.SelectSkipAndTakeAsync(rows, startRowIndex, sortByExpression);
        }

        #region By Prefix, FK, Column and Row Sorting and Paging, & Table Totals
        [HttpGet]
        public async System.Threading.Tasks.Task<List<Products>> SelectSkipAndTakeBySupplierID(int? supplierID, string sidx, string sord, int page, int rows)
        {
            // Unlike the plain paging actions, this path goes through GetSortExpression. An empty
            // sidx with sord "asc" gives " asc", which sorts by ProductID.
            var sortByExpression = GetSortExpression(sidx + " " + sord);
            var startRowIndex = (page * rows) - rows;
            var objProductsCol = await ProductsBase.SelectSkipAndTakeBySupplierIDAsync(rows, startRowIndex, sortByExpression, supplierID);
            return objProductsCol;
        }
        #endregion
        #region By Prefix, FK, Column and Row Sorting and Paging, & Table Totals
        [HttpGet]
        public async System.Threading.Tasks.Task<List<Products>> SelectSkipAndTakeByCategoryID(int? categoryID, string sidx, string sord, int page, int rows)
        {
            var sortByExpression = GetSortExpression(sidx + " " + sord);
            // Same offset rule as the other paging actions: page 4 with rows 10 gives a start
            // index of 30.
            var startRowIndex = (page * rows) - rows;
            var objProductsCol = await ProductsBase.SelectSkipAndTakeByCategoryIDAsync(rows, startRowIndex, sortByExpression, categoryID);
            return objProductsCol;
        }
        #endregion

        #region Select...
        #region By Table Dynamic Where Statement, Sorting and Row Paging GRID
        [HttpGet]
        public async System.Threading.Tasks.Task<List<Products>> SelectSkipAndTakeDynamicWhere(int? productID, string productName, int? supplierID, int? categoryID, string quantityPerUnit, decimal? unitPrice, short? unitsInStock, short? unitsOnOrder, short? reorderLevel, bool? discontinued, int rows, int startRowIndex, string sortByExpression)
        {
            // The caller supplies startRowIndex directly here, not a page number, and the sort is
            // normalized before use.
            sortByExpression = GetSortExpression(sortByExpression);
            var objProductsCol = await ProductsBase.SelectSkipAndTakeDynamicWhereAsync(productID,productName,supplierID,categoryID,quantityPerUnit,unitPrice,unitsInStock,unitsOnOrder,reorderLevel,discontinued,rows, startRowIndex, sortByExpression);
            return objProductsCol;
        }
        #endregion
        #region By Table All,Sorted Optional
        [HttpGet]
        public async System.Threading.Tasks.Task<List<Products>> SelectAll(string sortByExpression = null)
        {
            List<Products> objProductsCol;

            // A null or empty sort uses the parameterless SelectAllAsync. Any other value is
            // normalized and validated first.
            if (string.IsNullOrEmpty(sortByExpression))
            {
                objProductsCol = await ProductsBase.SelectAllAsync();
            }
            else
            {
                sortByExpression = GetSortExpression(sortByExpression);
                objProductsCol = await ProductsBase.SelectAllAsync(sortByExpression);
            }

            return objProductsCol;
        }
        #endregion
        #region By Table All, Dynamic Where Statement
        [HttpGet]
        public async System.Threading.Tasks.Task<List<Products>> SelectAllDynamicWhere(int? productID, string productName, int? supplierID, int? categoryID, string quantityPerUnit, decimal? unitPrice, short? unitsInStock, short? unitsOnOrder, short? reorderLevel, bool? discontinued)
        {
            // Unlike SelectSkipAndTakeWithFilters, no -1-to-null mapping happens here, so the
            // values reach SelectAllDynamicWhereAsync exactly as bound.
            var objProductsCol = await ProductsBase.SelectAllDynamicWhereAsync(productID,productName,supplierID,categoryID,quantityPerUnit,unitPrice,unitsInStock,unitsOnOrder,reorderLevel,discontinued);
            return objProductsCol;
        }
        #endregion
        #region By Table All, Sorted Optional, DropDownList Data
        [HttpGet]
        public async System.Threading.Tasks.Task<List<Products>> SelectProductsDropDownListData()
        {
            var objProductsCol = await ProductsBase.SelectProductsDropDownListDataAsync();
            return objProductsCol;
        }
        #endregion
        #endregion

        #region Helper...
        #region SortExpression
        /// <summary>
        /// Normalizes, then validates: null, empty or exactly " asc" become "ProductID". Otherwise
        /// every " asc" is removed, so "UnitPrice asc, ProductName asc" becomes "UnitPrice,
        /// ProductName", while " desc" is kept.
        /// </summary>
        private string GetSortExpression(string sortByExpression)
        {
            if (string.IsNullOrEmpty(sortByExpression) || sortByExpression == " asc")
                sortByExpression = "ProductID";
            else if (sortByExpression.Contains(" asc"))
                sortByExpression = sortByExpression.Replace(" asc", "");
            return ValidateSortExpression(sortByExpression);
        }

        /// <summary>
        /// Accepts a comma-separated list of terms, each one identifier (optionally dotted, like
        /// "A.B") followed by at most one asc or desc in any case. One bad term makes the whole
        /// result "ProductID": "UnitPrice desc, ProductName" passes unchanged, but "UnitPrice desc,
        /// ProductName asc x" becomes "ProductID". Null, empty or whitespace input is returned
        /// unchanged.
        /// </summary>
        private static string ValidateSortExpression(string sortByExpression)
        {
            if (string.IsNullOrWhiteSpace(sortByExpression))
                return sortByExpression;

            foreach (var term in sortByExpression.Split(','))
            {
                // Splits only on spaces and tabs and drops empty pieces, so " UnitPrice  desc "
                // yields exactly two parts.
                var parts = term.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts.Length > 2 || !Regex.IsMatch(parts[0], @"^[A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)*$"))
                    return "ProductID";
                if (parts.Length == 2 && !parts[1].Equals("asc", StringComparison.OrdinalIgnoreCase) && !parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                    return "ProductID";
            }
            // Returns the input string itself rather than a rebuilt one, so its original spacing
            // is kept.
            return sortByExpression;
        }
        #endregion

        #region AddEdit
        private async System.Threading.Tasks.Task<IActionResult> AddEditProductsAsync(ProductsModel model, CrudOperation operation, bool isForListInlineOrListCrud = false)
        {
            try
            {
                Products objProducts;

                // Insert starts from a new object. Update loads the stored row by model.ProductID,
                // so any Products members not assigned below keep their loaded values.
                if (operation == CrudOperation.Insert)
                    objProducts = new Products();
                else
                    objProducts = await ProductsBase.SelectByPrimaryKeyAsync(model.ProductID);

                // ProductID is copied in both cases, so on Insert the new object carries whatever
                // ProductID the model sent.
                objProducts.ProductID = model.ProductID;
                objProducts.ProductName = model.ProductName;
                objProducts.SupplierID = model.SupplierID;
                objProducts.CategoryID = model.CategoryID;
                objProducts.QuantityPerUnit = model.QuantityPerUnit;
                objProducts.UnitPrice = model.UnitPrice;
                objProducts.Discontinued = model.Discontinued;
                // When true, the typed short? values are taken straight from the model. When
                // false, the three counts come as strings in the "Hidden" properties: non-empty
                // text is parsed to short, and empty or null becomes null.
                if (isForListInlineOrListCrud)
                {
                    objProducts.UnitsInStock = model.UnitsInStock;
                    objProducts.UnitsOnOrder = model.UnitsOnOrder;
                    objProducts.ReorderLevel = model.ReorderLevel;
                }
                else
                {
                    // Convert.ToInt16 throws on text like "12a" or on values outside -32768 to
                    // 32767, such as "40000". The catch below turns that into the generic save
                    // error, and nothing is saved.
                    if (!string.IsNullOrEmpty(model.UnitsInStockHidden))
                        objProducts.UnitsInStock = Convert.ToInt16(model.UnitsInStockHidden);
                    else
                        objProducts.UnitsInStock = null;
                    if (!string.IsNullOrEmpty(model.UnitsOnOrderHidden))
                        objProducts.UnitsOnOrder = Convert.ToInt16(model.UnitsOnOrderHidden);
                    else
                        objProducts.UnitsOnOrder = null;
                    if (!string.IsNullOrEmpty(model.ReorderLevelHidden))
                        objProducts.ReorderLevel = Convert.ToInt16(model.ReorderLevelHidden);
                    else
                        objProducts.ReorderLevel = null;
                }

                // The same operation value picks the save call, so a new object always goes with
                // InsertAsync and a loaded one with UpdateAsync.
                if (operation == CrudOperation.Insert)
                    await objProducts.InsertAsync();
                else
                    await objProducts.UpdateAsync();
                return Ok();
            }
            catch (Exception)
            {
                // Every failure in loading, converting or saving ends here with the same message,
                // including a load that returns null and then throws on the first assignment. The
                // exception detail is neither returned nor logged.
                return BadRequest("Error Message: The row could not be saved.");
            }
        }
        #endregion
        #endregion
    }
}
