#region Using Directives

using Microsoft.EntityFrameworkCore;

using NwndEntFwkWaAPI.EF;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

#endregion

// Warning!!! Changing this module may cause other things to work incorrectly or not at all.

namespace NwndEntFwkWaAPI.DataLayer.Base
{
	/// <summary>
	/// This class is the base class for Categories Data Layer Base.  
	/// </summary>
	internal class CategoriesDataLayerBase
	{
		#region Constructors
		
		/// <summary>
		/// Every member is static, so this constructor has nothing to set up.
		/// </summary>
		internal CategoriesDataLayerBase()
		{
		}
		
		#endregion

		#region CRUD Methods
		
		#region Select Methods
		
		/// <summary>
		/// This method returns an object of type Categories populated with information obtained from data storage using
		/// a primary key.
		/// </summary>
		/// <param name="categoryID">
		/// This parameter is a Primary Key field used in a where clause to find the desired row of information.
		/// </param>
		/// <returns>
		/// This method returns an object populated with information obtained from data storage using a primary key.
		/// </returns>
		internal static async Task<Categories> SelectByPrimaryKeyAsync (int categoryID)
		{
			// Each method creates its own context, so entities returned by one call are not
			// tracked by any later call. That is why UpdateAsync and DeleteAsync look the row up
			// again instead of accepting an entity.
			using NorthwindContext context = new NorthwindContext();

			// Returns null when no row has that key, so callers must check before use.
			return await context.Categories
				.Where(c => c.CategoryID == categoryID)
				.FirstOrDefaultAsync();
		} // End of SelectByPrimaryKey method.
		
		/// <summary>
		/// This method returns a record count for all rows of the associated table.
		/// </summary>
		/// <returns>
		/// This method returns an integer value that is the record count obtained from the datasource.
		/// </returns>
		internal static async Task<int> GetRecordCountAsync ()
		{
			using NorthwindContext context = new NorthwindContext();

			return await context.Categories.CountAsync();
		} // End of SelectCount method.
		
		/// <summary>
		/// This method returns a record count for the initial select using the dynamic select criteria specified.
		/// </summary>
		/// <returns>
		/// This method returns an integer value that is the record count for the specified select.
		/// </returns>
		internal static async Task<int> GetRecordCountDynamicWhereAsync (int? categoryID, string categoryName)
		{
			using NorthwindContext context = new NorthwindContext();

			// The int.MinValue default only gives the query a non-nullable value to compare
			// against. When categoryID is null, the "categoryID == null" test is true, so the key
			// test never filters anything.
			int categoryIDValue = int.MinValue;
			if (categoryID.HasValue)
				categoryIDValue = categoryID.Value;

			// The two filters are ANDed. A null ID skips the key test, and a null or empty name
			// skips the name test, so passing neither counts every row. The name matches as a
			// substring anywhere in CategoryName.
			return await context.Categories.Where
				(c =>
					(categoryID == null || c.CategoryID == categoryIDValue) &&
					(String.IsNullOrEmpty(categoryName) || c.CategoryName.Contains(categoryName))
				)
				.CountAsync();
		} // End of SelectCountDynamicWhere method.
		
		/// <summary>
		/// This method returns a list with an info class that is filled with data through
		/// Linq to Entity code.
		/// </summary>
		/// <param name="sortByExpression">
		/// This parameter contains the name of the column to sort by and the direction to sort which must either be
		/// Ascending or Descending.
		/// </param>
		/// <param name="startRowIndex">
		/// This parameter contains an integer value which specifies the row to start reading from in the datasource.
		/// </param>
		/// <param name="rows">
		/// This parameter contains an integer value for the total number of rows to be obtained from the datasource. 
		/// </param>
		/// <returns>
		/// This method returns an typed list of type <see cref="Categories"/> that is filled with data.
		/// </returns>
		internal static async Task<List<Categories>> SelectSkipAndTakeAsync (string sortByExpression, int startRowIndex, int rows)
		{
			using NorthwindContext context = new NorthwindContext();

			// Only a lowercase " desc" suffix picks the descending branch, and each case must
			// match the whole expression exactly. Any other text falls to the CategoryID sort, so
			// "CategoryName DESC" sorts by CategoryID ascending.
			if (sortByExpression.Contains(" desc"))
			{
				switch (sortByExpression)
				{
					case "CategoryName desc":
						// Ordering comes before Skip and Take so paging runs over the sorted rows.
						// For example, startRowIndex 20 with rows 10 returns the 21st through 30th
						// rows of that order.
						return await context.Categories
							.OrderByDescending(c => c.CategoryName)
							.Skip(startRowIndex).Take(rows)
							.ToListAsync();
					case "Description desc":
						return await context.Categories
							.OrderByDescending(c => c.Description)
							.Skip(startRowIndex).Take(rows)
							.ToListAsync();
					// Unknown or empty sort names land here and sort by key, so every call returns
					// rows in some fixed order.
					default:
						return await context.Categories
							.OrderByDescending(c => c.CategoryID)
							.Skip(startRowIndex).Take(rows)
							.ToListAsync();
				}
			}
			else
			{
				switch (sortByExpression)
				{
					case "CategoryName":
						return await context.Categories
							.OrderBy(c => c.CategoryName)
							.Skip(startRowIndex).Take(rows)
							.ToListAsync();
					case "Description":
						return await context.Categories
							.OrderBy(c => c.Description)
							.Skip(startRowIndex).Take(rows)
							.ToListAsync();
					default:
						return await context.Categories
							.OrderBy(c => c.CategoryID)
							.Skip(startRowIndex).Take(rows)
							.ToListAsync();
				}
			}
		} // End of SelectSkipAndTake method.
		
		/// <summary>
		/// This method returns a list with an info class that is filled with data through
		/// Linq to Entity code.  It uses a dynamically created Dynamic Query to create the where clause.
		/// </summary>
		/// <param name="categoryID">
		/// This parameter is used in a dynamically created where clause to retrieve specific data to be returned.
		/// </param>
		/// <param name="categoryName">
		/// This parameter is used in a dynamically created where clause to retrieve specific data to be returned.
		/// </param>
		/// <param name="sortByExpression">
		/// This parameter contains the name of the column to sort by and the direction to sort which must either be
		/// Ascending or Descending.
		/// </param>
		/// <param name="startRowIndex">
		/// This parameter contains an integer value which specifies the row to start reading from in the datasource.
		/// </param>
		/// <param name="rows">
		/// This parameter contains an integer value for the total number of rows to be obtained from the datasource. 
		/// </param>
		/// <returns>
		/// This method returns an typed list of type <see cref="Categories"/> that is filled with data.
		/// </returns>
		internal static async Task<List<Categories>> SelectSkipAndTakeDynamicWhereAsync
		(
			int? categoryID, string categoryName, string sortByExpression, int startRowIndex, int rows
		)
		{
			using NorthwindContext context = new NorthwindContext();

			// This uses the same sentinel and filter rules as GetRecordCountDynamicWhereAsync, so
			// the count from that method matches the total rows this method pages over.
			int categoryIDValue = int.MinValue;
			if (categoryID.HasValue)
				categoryIDValue = categoryID.Value;

			// The direction and column rules here are the same as in SelectSkipAndTakeAsync,
			// applied after the filter.
			if (sortByExpression.Contains(" desc"))
			{
				switch (sortByExpression)
				{
					case "CategoryName desc":
						return await context.Categories.Where
							(c =>
								(categoryID == null || c.CategoryID == categoryIDValue) &&
								(String.IsNullOrEmpty(categoryName) || c.CategoryName.Contains(categoryName))
							)
							.OrderByDescending(c => c.CategoryName)
							.Skip(startRowIndex).Take(rows)
							.ToListAsync();
					case "Description desc":
						return await context.Categories.Where
							(c =>
								(categoryID == null || c.CategoryID == categoryIDValue) &&
								(String.IsNullOrEmpty(categoryName) || c.CategoryName.Contains(categoryName))
							)
							.OrderByDescending(c => c.Description)
							.Skip(startRowIndex).Take(rows)
							.ToListAsync();
					default:
						return await context.Categories.Where
							(c =>
								(categoryID == null || c.CategoryID == categoryIDValue) &&
								(String.IsNullOrEmpty(categoryName) || c.CategoryName.Contains(categoryName))
							)
							.OrderByDescending(c => c.CategoryID)
							.Skip(startRowIndex).Take(rows)
							.ToListAsync();
				}
			}
			else
			{
				switch (sortByExpression)
				{
					case "CategoryName":
						return await context.Categories.Where
							(c =>
								(categoryID == null || c.CategoryID == categoryIDValue) &&
								(String.IsNullOrEmpty(categoryName) || c.CategoryName.Contains(categoryName))
							)
							.OrderBy(c => c.CategoryName)
							.Skip(startRowIndex).Take(rows)
							.ToListAsync();
					case "Description":
						return await context.Categories.Where
							(c =>
								(categoryID == null || c.CategoryID == categoryIDValue) &&
								(String.IsNullOrEmpty(categoryName) || c.CategoryName.Contains(categoryName))
							)
							.OrderBy(c => c.Description)
							.Skip(startRowIndex).Take(rows)
							.ToListAsync();
					default:
						return await context.Categories.Where
							(c =>
								(categoryID == null || c.CategoryID == categoryIDValue) &&
								(String.IsNullOrEmpty(categoryName) || c.CategoryName.Contains(categoryName))
							)
							.OrderBy(c => c.CategoryID)
							.Skip(startRowIndex).Take(rows)
							.ToListAsync();
				}
			}
		} // End of SelectSkipAndTakeDynamicWhere method.
		
		/// <summary>
		/// This method returns a list with an info class that is filled with data through
		/// Linq to Entity code without passing any parameters.
		/// </summary>
		/// <returns>
		/// This method returns an typed list of type <see cref="Categories"/> that is filled with data.
		/// </returns>
		internal static async Task<List<Categories>> SelectAllAsync ()
		{
			using NorthwindContext context = new NorthwindContext();

			// The whole table is read with no ordering applied, so row order depends on the
			// database.
			return await context.Categories.ToListAsync();
		} // End of SelectAll method.
		
		/// <summary>
		/// This method returns a list with an info class that is filled with data through
		/// Linq to Entity code.  It uses a dynamically created Dynamic Query to create the where clause.
		/// </summary>
		/// <param name="categoryID">
		/// This parameter is used in a dynamically created where clause to retrieve specific data to be returned.
		/// </param>
		/// <param name="categoryName">
		/// This parameter is used in a dynamically created where clause to retrieve specific data to be returned.
		/// </param>
		/// <returns>
		/// This method returns an typed list of type <see cref="Categories"/> that is filled with data.
		/// </returns>
		internal static async Task<List<Categories>> SelectAllDynamicWhereAsync (int? categoryID, string categoryName)
		{
			using NorthwindContext context = new NorthwindContext();

			// A null ID with an empty name returns the whole table, the same as SelectAllAsync.
			int categoryIDValue = int.MinValue;
			if (categoryID.HasValue)
				categoryIDValue = categoryID.Value;

			return await context.Categories.Where
				(c =>
					(categoryID == null || c.CategoryID == categoryIDValue) &&
					(String.IsNullOrEmpty(categoryName) || c.CategoryName.Contains(categoryName))
				)
				.ToListAsync();
		} // End of SelectAllDynamicWhere method.
	
		/// <summary>
		/// This method returns a custom type that is filled with a few select items from the associated table
		/// using Linq to Entity to build the select.  Useful when all the columns/fields from the table are
		/// not needed.
		/// </summary>
		/// <returns>
		/// This method returns a list of, custom declared type, populated with information obtained from data storage.
		/// </returns>
		internal static async Task<List<Categories>> SelectCategoriesDropDownListDataAsync ()
		{
			using NorthwindContext context = new NorthwindContext();

			// The projection reads only the key and name columns. Every other property of the
			// returned Categories objects keeps its default value, so these objects are fit only
			// for id-and-name lists.
			return await context.Categories
				.Select(c => new Categories { CategoryID = c.CategoryID, CategoryName = c.CategoryName })
				.ToListAsync();
		} // End of SelectCategoriesDropDownListData method.
		
		#endregion Select Methods

		#region Insert Method
		
		/// <summary>
		/// This method inserts a row of data into its associated table.
		/// </summary>
		/// <param name="objCategories">
		/// This parameter is an object of type Categories that contains the data that
		/// is inserted as one new row in the associated table.
		/// </param>
		/// <returns>
		/// This method returns the auto generated Primary Key, if any, from the data inserted.
		/// </returns>
		internal static async Task<int> InsertAsync (NwndEntFwkWaAPI.BusinessObject.Categories objCategories)
		{
			using NorthwindContext context = new NorthwindContext();

			// Only name and description are copied. The key is left unset so the database
			// generates it, and any CategoryID on the business object is ignored.
			EF.Categories efCategories = new EF.Categories();
			efCategories.CategoryName = objCategories.CategoryName;
			efCategories.Description = objCategories.Description;

			context.Categories.Add(efCategories);
			await context.SaveChangesAsync();

			// CategoryID is read after SaveChangesAsync because Entity Framework fills the
			// generated key into the tracked entity when the insert completes. Before the save it
			// still holds the default zero.
			return efCategories.CategoryID;
		} // End of InsertAsync method.
		
		#endregion Insert Method

		#region Update Method
		
		/// <summary>
		/// This method updates a row of data into its associated table. A row in the database will be updated
		/// based on the objCategories.CategoryID property value.
		/// </summary>
		/// <param name="objCategories">
		/// This parameter is an object of type Categories that contains the data that
		/// is updated in associated table.
		/// </param>
		internal static async Task UpdateAsync (NwndEntFwkWaAPI.BusinessObject.Categories objCategories)
		{
			using NorthwindContext context = new NorthwindContext();

			// The row is loaded into this context so the change tracker can detect which
			// properties change. SaveChangesAsync then writes an update for only those columns.
			EF.Categories efCategories = await context.Categories
				.Where(c => c.CategoryID == objCategories.CategoryID)
				.FirstOrDefaultAsync();
			
			// When no row has the given CategoryID, nothing is saved and no error is raised, so
			// callers cannot tell a missing row from a successful update.
			if (efCategories != null)
			{
				efCategories.CategoryName = objCategories.CategoryName;
				efCategories.Description = objCategories.Description;
				await context.SaveChangesAsync();
			}
		} // End of UpdateAsync method.
		
		#endregion Update Method

		#region Delete Method
		
		/// <summary>
		/// This method deletes a row from the associated table. It deletes a row based on the categoryID parameter
		/// that maps directly to the CategoryID column.
		/// </summary>
		/// <param name="categoryID">
		/// This parameter requires a primary key field parameter from the table it is deleting a row from.
		/// </param>
		internal static async Task DeleteAsync (int categoryID)
		{
			using NorthwindContext context = new NorthwindContext();

			// The row is fetched first because Remove needs a tracked entity from this context.
			EF.Categories efCategories = await context.Categories
				.Where(c => c.CategoryID == categoryID)
				.FirstOrDefaultAsync();
			
			// Deleting a key that does not exist does nothing and raises no error.
			if (efCategories != null)
			{
				context.Categories.Remove(efCategories);
				await context.SaveChangesAsync();
			}
		} // End of DeleteAsync method.
		
		#endregion Delete Method

		#region Helper Methods
		
		#endregion Helper Methods

		#endregion CRUD Methods
		
		#region Misc Methods

		#endregion Misc Methods
	} // End of CategoriesDataLayerBase class
} // End of namespace
