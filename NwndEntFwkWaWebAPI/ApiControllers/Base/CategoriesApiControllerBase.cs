/*
 * Exposes HTTP endpoints for reading, paging, filtering, inserting, updating and deleting category
 * rows, and hands every data operation to CategoriesBase or to the Categories business object.
 * Insert and Update both go through AddEditCategoriesAsync, which copies the posted model onto an
 * entity and saves it. Paging endpoints turn a 1-based page number and page size into a zero-based
 * start row, and join sidx and sord into one sort string. GetSortExpression normalizes
 * caller-supplied sort text before it reaches the data layer. Write operations catch every
 * exception and answer 400 with a fixed message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using NwndEntFwkWaAPI.Domain;
using NwndEntFwkWaAPI.BusinessObject.Base;
using NwndEntFwkWaAPI.Models;
using Newtonsoft.Json;

#pragma warning disable 1591

namespace NwndEntFwkWaWebAPI.ApiControllers.Base
{
    public class CategoriesApiControllerBase : ControllerBase
    {
		#region CrudMethods

		[HttpPost]
		public async Task<IActionResult> Insert([FromBody] CategoriesModel model, bool isForListInlineOrListCrud = false)
		{
		    return await AddEditCategoriesAsync(model, CrudOperation.Insert, isForListInlineOrListCrud);
		}

		[HttpPost]
		public async Task<IActionResult> Update([FromBody] CategoriesModel model, bool isForListInlineOrListCrud = false)
		{
		    return await AddEditCategoriesAsync(model, CrudOperation.Update, isForListInlineOrListCrud);
		}

        [HttpDelete]
		public async Task<IActionResult> Delete(int id)
		{
			try
			{
				// Returns 200 with no body on success; any exception from the delete becomes the
				// 400 below.
				await CategoriesBase.DeleteAsync(id);
				return Ok();
			}
			catch(Exception)
			{
				return BadRequest("Error Message: The row could not be deleted.");
			}
		}


        [HttpDelete]
		public async Task<IActionResult> DeleteMultiple(string ids)
		{
			try
			{
				// Takes a comma-separated string such as "3,5,8" and turns it into [3, 5, 8]. A
				// non-integer entry makes int.Parse throw before DeleteMultipleAsync runs, so the
				// request ends in the 400 response and no row is deleted.
				var categoryIDList = ids.Split(",").Select(int.Parse).ToList();
				await CategoriesBase.DeleteMultipleAsync(categoryIDList);
				return Ok();
			}
			catch(Exception)
			{
				return BadRequest("Error Message: The rows could not be deleted.");
			}
		}

		#endregion


		#region Utility methods for Pagination (SkipAndTake methods)

		[HttpGet]
        public async Task<List<NwndEntFwkWaAPI.BusinessObject.Categories>> SelectSkipAndTake(string sidx, string sord, int page, int rows)
        {
			// Converts the 1-based page to a zero-based row offset, for example page 3 with rows
			// 10 gives 30 - 10 = 20, so rows 20 to 29 come back.
			int startRowIndex = (page * rows) - rows;
			List<NwndEntFwkWaAPI.BusinessObject.Categories> objCategoriesCol = 
				await CategoriesBase.SelectSkipAndTakeAsync(rows, startRowIndex, sidx + " " + sord);
            return objCategoriesCol;
        }

		[HttpGet]
        public async Task<List<NwndEntFwkWaAPI.BusinessObject.Categories>> SelectSkipAndTakeWithFilters(string _search, string nd, int rows, int page, 
			string sidx, string sord, string filters = "")
        {
			int? categoryID = null;
			string categoryName = string.Empty;

			if (!string.IsNullOrEmpty(filters))
			{
			   // Expects JSON with a "rules" array whose items carry "field" and "data", for
			   // example {"rules":[{"field":"CategoryName","data":"Bev"}]}. Field names are
			   // matched without regard to case.
			   var jsonResult = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(filters);
			   foreach(var rule in jsonResult["rules"])
			   {
				   if (rule["field"].Value.ToLower() == "categoryid")
					  categoryID = int.TryParse(Convert.ToString(rule["data"].Value), out int parsedID) ? parsedID : 0;
				   if (rule["field"].Value.ToLower() == "categoryname")
					  categoryName = rule["data"].Value;
				}
				// A CategoryID of -1 is turned back into null, the same result as sending no
				// CategoryID rule.
				if (categoryID == -1) categoryID = null;
			}
			
			int startRowIndex = (page * rows) - rows;
			List<NwndEntFwkWaAPI.BusinessObject.Categories> objCategoriesCol = 
				await CategoriesBase.SelectSkipAndTakeDynamicWhereAsync(categoryID, categoryName, rows, startRowIndex, sidx + " " + sord);
            return objCategoriesCol;
        }

		[HttpGet]
        public async Task<List<NwndEntFwkWaAPI.BusinessObject.Categories>> SelectSkipAndTakeWithTotals(string sidx, string sord, int page, int rows)
        {
			// Uses the same offset and sort handling as SelectSkipAndTake and makes the same data
			// call.
			int startRowIndex = (page * rows) - rows;
			List<NwndEntFwkWaAPI.BusinessObject.Categories> objCategoriesCol = 
				await CategoriesBase.SelectSkipAndTakeAsync(rows, startRowIndex, sidx + " " + sord);
            return objCategoriesCol;
        }

		[HttpGet]
		public async Task<NwndEntFwkWaAPI.BusinessObject.Categories> SelectByPrimaryKey(int id)
		{
			NwndEntFwkWaAPI.BusinessObject.Categories objCategories = 
				await CategoriesBase.SelectByPrimaryKeyAsync(id);
			return objCategories;
		}

		[HttpGet]
		public async Task<int> GetRecordCount()
		{
			return await CategoriesBase.GetRecordCountAsync();
		}

		[HttpGet]
		public Task<int> GetRecordCountDynamicWhere(int? categoryID, string categoryName)
		{
			return CategoriesBase.GetRecordCountDynamicWhereAsync(categoryID, categoryName);
		}

		#endregion

		public async Task<List<NwndEntFwkWaAPI.BusinessObject.Categories>> SelectSkipAndTake(int rows, int startRowIndex, string sortByExpression)
        {
            // Unlike the sidx/sord endpoints above, this overload takes a ready start row and
            // cleans the sort text first.
            sortByExpression = GetSortExpression(sortByExpression);

            return await CategoriesBase.SelectSkipAndTakeAsync(rows, startRowIndex, sortByExpression);
        }

        [HttpGet]
        public async Task<List<NwndEntFwkWaAPI.BusinessObject.Categories>> SelectSkipAndTakeDynamicWhere(
            int? categoryID, string categoryName, 
            int rows, int startRowIndex, string sortByExpression)
        {
            sortByExpression = GetSortExpression(sortByExpression);

            var objCategoriesCol = await CategoriesBase.SelectSkipAndTakeDynamicWhereAsync(
                categoryID, categoryName, 
                rows, startRowIndex, sortByExpression);
            return objCategoriesCol;
        }

		[HttpGet]
        public async Task<List<NwndEntFwkWaAPI.BusinessObject.Categories>> SelectAll(string sortByExpression = null)
        {
			List<NwndEntFwkWaAPI.BusinessObject.Categories> objCategoriesCol;

			// An empty sort skips GetSortExpression and uses the parameterless SelectAllAsync.
			if (string.IsNullOrEmpty(sortByExpression))
			{
				objCategoriesCol = await CategoriesBase.SelectAllAsync();
			}
			else
			{
				sortByExpression = GetSortExpression(sortByExpression);
				objCategoriesCol = await CategoriesBase.SelectAllAsync(sortByExpression);
			}

			return objCategoriesCol;
        }

		[HttpGet]
        public async Task<List<NwndEntFwkWaAPI.BusinessObject.Categories>> SelectAllDynamicWhere(
            int? categoryID, string categoryName)
        {
            var objCategoriesCol = await CategoriesBase.SelectAllDynamicWhereAsync(
                categoryID, categoryName);
            return objCategoriesCol;
        }

		/// <summary>
		/// This Server Controller method is usually associated with a dropdown for 
		/// binding CategoryID values to it.
		/// </summary>
		[HttpGet]
		public async Task<List<NwndEntFwkWaAPI.BusinessObject.Categories>> SelectCategoriesDropDownListData()
		{
			var objCategoriesCol = await CategoriesBase.SelectCategoriesDropDownListDataAsync();
			return objCategoriesCol;
		}

		#region Private Utility Methods

        private string GetSortExpression(string sortByExpression)
        {
            // Normalizes the sort text. An empty value, or a bare " asc" produced when sidx is
            // empty, becomes "CategoryID". "CategoryName asc" becomes "CategoryName". Text such as
            // "CategoryName desc" is returned unchanged.
            if (string.IsNullOrEmpty(sortByExpression) || sortByExpression == " asc")
                sortByExpression = "CategoryID";
            else if (sortByExpression.Contains(" asc"))
                sortByExpression =
                    sortByExpression.Replace(" asc", "");

            return sortByExpression;
        }

        private async Task<IActionResult> AddEditCategoriesAsync(CategoriesModel model, CrudOperation operation, 
			bool isForListInlineOrListCrud = false)
        {
            try
            {
				NwndEntFwkWaAPI.BusinessObject.Categories objCategories;
				// An insert starts from a new entity. An update first loads the stored row by the
				// model's CategoryID, so the save works on that existing record.
				if (operation == CrudOperation.Insert)
					objCategories = new NwndEntFwkWaAPI.BusinessObject.Categories();
				else
					objCategories = 
						await CategoriesBase.SelectByPrimaryKeyAsync(model.CategoryID);

				// Overwrites all three columns from the model. A null CategoryName or Description
				// in the posted body is copied as null.
				objCategories.CategoryID = model.CategoryID;
				objCategories.CategoryName = model.CategoryName;
				objCategories.Description = model.Description;
				
				if (operation == CrudOperation.Insert)
					await objCategories.InsertAsync();
				else
					await objCategories.UpdateAsync();

				// Returns 200 with no body. A failed lookup, save or mapping ends in the 400
				// response below instead.
				return Ok();
			}
			catch(Exception)
			{
				return BadRequest("Error Message: The row could not be saved.");
			}
        }

		#endregion
	}
}
