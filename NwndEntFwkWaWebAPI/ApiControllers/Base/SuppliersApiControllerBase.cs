/*
 * Exposes supplier create, read, update and delete endpoints over HTTP, passing each request to
 * the static SuppliersBase data methods and returning their results or a status code. Insert and
 * Update share AddEditSuppliersAsync, which copies every model field onto an entity before saving.
 * The paging endpoints turn a 1-based page number into a start row, and accept a sort column only
 * if it matches a Suppliers property name, found by reflection. Write and delete endpoints report
 * any failure as a 400 with a fixed message, while read endpoints let exceptions propagate. The
 * class keeps no state between calls.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Security.Claims;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using NwndEntFwkWaAPI.Domain;
using NwndEntFwkWaAPI.Models;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.BusinessObject.Base;

namespace NwndEntFwkWaWebAPI.ApiControllers.Base
{   
    public class SuppliersApiControllerBase : ControllerBase
    { 
        [HttpPost]
        public async Task<IActionResult> Insert([FromBody] SuppliersModel model, bool isForListInlineOrListCrud = false)
        {
            // Only the operation differs between Insert and Update; the same helper handles both.
            return await AddEditSuppliersAsync(model, CrudOperation.Insert, isForListInlineOrListCrud);
        }

        [HttpPost]
        public async Task<IActionResult> Update([FromBody] SuppliersModel model, bool isForListInlineOrListCrud = false)
        {
            return await AddEditSuppliersAsync(model, CrudOperation.Update, isForListInlineOrListCrud);
        }

        [HttpDelete]
        public async Task<IActionResult> Delete(int id)
        {
            try
            {
                await SuppliersBase.DeleteAsync(id);

                return Ok();
            }
            catch (Exception)
            {
                // Exception details are dropped; the caller sees only this fixed text.
                return BadRequest("Error Message: The row could not be deleted.");
            }
        }

        [HttpDelete]
        public async Task<IActionResult> DeleteMultiple(string ids)
        {
            try
            {
                // Parses a comma-separated list such as "3,7" into [3, 7]. A blank or non-numeric
                // segment, as in "3,,7", or a null ids, throws before any row is deleted, and the
                // catch turns that into the 400 below.
                List<int> supplierIDList = ids.Split(",").Select(int.Parse).ToList();

                await SuppliersBase.DeleteMultipleAsync(supplierIDList);

                return Ok();
            }
            catch (Exception)
            {
                return BadRequest("Error Message: The rows could not be deleted.");
            }
        }

        [HttpGet]
        public async Task<List<Suppliers>> SelectSkipAndTake(string sidx, string sord, int page, int rows)
        {
            // Pages are 1-based: page 3 with 10 rows gives a start index of 20, and page 1 gives
            // 0.
            int startRowIndex = (page * rows) - rows;
            // The grid's column and direction are checked here; this expression goes straight to
            // the data call without GetSortExpression.
            string sortByExpression = BuildSortExpression(sidx, sord);
            
            List<Suppliers> objSuppliersCol = await SuppliersBase.SelectSkipAndTakeAsync(rows, startRowIndex, sortByExpression);

            return objSuppliersCol;
        }

        [HttpGet]
        public async Task<List<Suppliers>> SelectSkipAndTakeWithFilters(string _search, string nd, int rows, int page, string sidx, string sord, string filters = "")
        {
            int? supplierID = null;
            string companyName = string.Empty;
            string contactName = string.Empty;
            string contactTitle = string.Empty;
            string address = string.Empty;
            string city = string.Empty;
            string region1 = string.Empty;
            string postalCode = string.Empty;
            string country = string.Empty;
            string phone = string.Empty;
            string fax = string.Empty;

            if (!string.IsNullOrEmpty(filters))
            {
                // Expects JSON shaped like {"rules":[{"field":...,"data":...}]}; each rule sets at
                // most one of the locals above.
                var jsonResult = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(filters);
                
                foreach (var rule in jsonResult["rules"])
                {
                    // Field names match regardless of case. A supplierid value that isn't an
                    // integer becomes 0, so "12" gives 12 and "abc" gives 0. If a field appears
                    // twice, the later rule wins.
                    if (rule["field"].Value.ToLower() == "supplierid") supplierID = int.TryParse(Convert.ToString(rule["data"].Value), out int parsedID) ? parsedID : 0;

                    if (rule["field"].Value.ToLower() == "companyname") companyName = rule["data"].Value;

                    if (rule["field"].Value.ToLower() == "contactname") contactName = rule["data"].Value;

                    if (rule["field"].Value.ToLower() == "contacttitle") contactTitle = rule["data"].Value;

                    if (rule["field"].Value.ToLower() == "address") address = rule["data"].Value;

                    if (rule["field"].Value.ToLower() == "city") city = rule["data"].Value;

                    if (rule["field"].Value.ToLower() == "region1") region1 = rule["data"].Value;

                    if (rule["field"].Value.ToLower() == "postalcode") postalCode = rule["data"].Value;

                    if (rule["field"].Value.ToLower() == "country") country = rule["data"].Value;

                    if (rule["field"].Value.ToLower() == "phone") phone = rule["data"].Value;

                    if (rule["field"].Value.ToLower() == "fax") fax = rule["data"].Value;
                }

                // A supplier ID of -1 means "no ID filter" and is turned back to null.
                if (supplierID == -1) supplierID = null;
            }

            int startRowIndex = (page * rows) - rows;
            string sortByExpression = BuildSortExpression(sidx, sord);
            
            // Filters that were not supplied reach the query as empty strings, and the ID as null.
            List<Suppliers> objSuppliersCol = await SuppliersBase.SelectSkipAndTakeDynamicWhereAsync(supplierID, companyName, contactName, contactTitle , 
                address , city , region1 , postalCode , country , phone , fax, 
                rows, startRowIndex, sortByExpression);

            return objSuppliersCol;
        }
        
        [HttpGet]
        public async Task<List<Suppliers>> SelectSkipAndTakeWithTotals(string sidx, string sord, int page, int rows)
        {
            int startRowIndex = (page * rows) - rows;
            string sortByExpression = BuildSortExpression(sidx, sord);
            
            // Runs the same query as SelectSkipAndTake, with the same paging and sort.
            List<Suppliers> objSuppliersCol = await SuppliersBase.SelectSkipAndTakeAsync(rows, startRowIndex, sortByExpression);
            return objSuppliersCol;
        } 

        [HttpGet]
        public async Task<Suppliers> SelectByPrimaryKey(int id)
        {
            Suppliers objSuppliers = await SuppliersBase.SelectByPrimaryKeyAsync(id);
            return objSuppliers;
        }

        [HttpGet]
        public async Task<int> GetRecordCount()
        {
            return await SuppliersBase.GetRecordCountAsync();
        }

        [HttpGet]
        public Task<int> GetRecordCountDynamicWhere(int? supplierID, string companyName , string contactName , string contactTitle , string address , string city , string region1 , string postalCode , string country , string phone , string fax )
        {
            // Returns the data layer's task without awaiting it, so no controller code runs after
            // the count.
            return SuppliersBase.GetRecordCountDynamicWhereAsync(supplierID, companyName , contactName , contactTitle , address , city , region1 , postalCode , country , phone , fax );
        }

        /// <summary>
        /// Has no HTTP verb attribute. Unlike the grid endpoints, it takes a raw "Column [desc]"
        /// expression and checks it through GetSortExpression.
        /// </summary>
        public async Task<List<Suppliers>> SelectSkipAndTake(int rows, int startRowIndex, string sortByExpression)
        {
            sortByExpression = GetSortExpression(sortByExpression);
            return await SuppliersBase.SelectSkipAndTakeAsync(rows, startRowIndex, sortByExpression);
        }

        [HttpGet]
        public async Task<List<Suppliers>> SelectSkipAndTakeDynamicWhere(int? supplierID, string companyName , string contactName , string contactTitle , string address , string city , string region1 , string postalCode , string country , string phone , string fax, int rows, int startRowIndex, string sortByExpression)
        {
            sortByExpression = GetSortExpression(sortByExpression);
            List<Suppliers> objSuppliersCol = await SuppliersBase.SelectSkipAndTakeDynamicWhereAsync(supplierID, companyName , contactName , contactTitle , 
                address , city , region1 , postalCode , country , phone , fax, 
                rows, startRowIndex, sortByExpression);

            return objSuppliersCol;
        }

        [HttpGet]
        public async Task<List<Suppliers>> SelectAll(string sortByExpression = null)
        {
            List<Suppliers> objSuppliersCol = null;

            // With no sort given, the unsorted overload is used instead of defaulting to
            // SupplierID.
            if (string.IsNullOrEmpty(sortByExpression))
            {
                objSuppliersCol = await SuppliersBase.SelectAllAsync();
            }
            else
            {
                sortByExpression = GetSortExpression(sortByExpression);
                objSuppliersCol = await SuppliersBase.SelectAllAsync(sortByExpression);
            }

            return objSuppliersCol;
        }

        [HttpGet]
        public async Task<List<Suppliers>> SelectAllDynamicWhere(int? supplierID, string companyName , string contactName , string contactTitle , string address , string city , string region1 , string postalCode , string country , string phone , string fax)
        {
            List<Suppliers> objSuppliersCol = await SuppliersBase.SelectAllDynamicWhereAsync(supplierID, companyName , contactName , contactTitle , 
                address , city , region1 , postalCode , country , phone , fax);

            return objSuppliersCol;
        }

        [HttpGet]
        public async Task<List<Suppliers>> SelectSuppliersDropDownListData()
        {
            List<Suppliers> objSuppliersCol = await SuppliersBase.SelectSuppliersDropDownListDataAsync();
            return objSuppliersCol;
        }

        /// <summary>
        /// Accepts only "Column" or "Column desc", where the column must be a Suppliers property,
        /// and returns "SupplierID" for anything else. "city desc" becomes "City desc", "City asc"
        /// becomes "City", an empty string or " asc" becomes "SupplierID", and "City foo" also
        /// becomes "SupplierID".
        /// </summary>
        private string GetSortExpression(string sortByExpression)
        {
            if (string.IsNullOrEmpty(sortByExpression) || sortByExpression == " asc")
                sortByExpression = "SupplierID";
            else if (sortByExpression.Contains(" asc")) 
                sortByExpression = sortByExpression.Replace(" asc", "");

            string[] parts = sortByExpression.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Maps the first word to the property's exact spelling, or to null if no property has
            // that name.
            string column = parts.Length > 0 ? FindSortColumn(parts[0]) : null;

            if (column == null || parts.Length > 2 || (parts.Length == 2 && !string.Equals(parts[1], "desc", StringComparison.OrdinalIgnoreCase)))
                return "SupplierID";

            return parts.Length == 2 ? column + " desc" : column;
        }

        /// <summary>
        /// Joins a checked column and direction with a single space. sidx "city" with sord "DESC"
        /// gives "City desc". An unknown sidx leaves the column empty, giving " desc", and an
        /// unknown sord leaves a trailing space, as in "City ".
        /// </summary>
        private static string BuildSortExpression(string sidx, string sord)
        {
            string column = FindSortColumn(sidx) ?? string.Empty;
            string direction = string.Equals(sord, "desc", StringComparison.OrdinalIgnoreCase) ? "desc"
                : string.Equals(sord, "asc", StringComparison.OrdinalIgnoreCase) ? "asc"
                : string.Empty;

            return column + " " + direction;
        }

        private static string FindSortColumn(string name)
        {
            // Matches against public property names ignoring case, so only real column names can
            // reach the sort; a null or unknown name returns null.
            return typeof(Suppliers).GetProperties()
                .Select(p => p.Name)
                .FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// For Insert, starts from a new entity; otherwise loads the stored row by
        /// model.SupplierID. Any exception while loading, copying or saving becomes the 400
        /// response.
        /// </summary>
        private async Task<IActionResult> AddEditSuppliersAsync(SuppliersModel model, CrudOperation operation, bool isForListInlineOrListCrud = false)
        {
            try
            {
                Suppliers objSuppliers;

                if (operation == CrudOperation.Insert)   // Add
                    objSuppliers = new Suppliers();
                else                                 // Edit
                    objSuppliers = await SuppliersBase.SelectByPrimaryKeyAsync(model.SupplierID);

                    // Despite the indentation, these lines are outside the else and run for both
                    // operations. Every property is overwritten from the model, so an update
                    // replaces all columns, not just the ones the client changed.
                    objSuppliers.SupplierID = model.SupplierID;
                    objSuppliers.CompanyName = model.CompanyName;
                    objSuppliers.ContactName = model.ContactName;
                    objSuppliers.ContactTitle = model.ContactTitle;
                    objSuppliers.Address = model.Address;
                    objSuppliers.City = model.City;
                    objSuppliers.Region1 = model.Region1;
                    objSuppliers.PostalCode = model.PostalCode;
                    objSuppliers.Country = model.Country;
                    objSuppliers.Phone = model.Phone;
                    objSuppliers.Fax = model.Fax;
                    objSuppliers.HomePage = model.HomePage;

                    // The same operation flag that chose new-versus-load now chooses the matching
                    // save call.
                    if (operation == CrudOperation.Insert)
                         await objSuppliers.InsertAsync();
                    else
                        await objSuppliers.UpdateAsync();

                return Ok();
            }
            catch (Exception)
            {
                return BadRequest("Error Message: The row could not be saved.");
            }
        }
    }
}
