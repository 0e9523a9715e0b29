/*
 * Provides the static query, sort and delete operations and the instance insert and update
 * operations for categories, passing calls through to CategoriesDataLayerBase and turning its
 * EF.Categories rows into Categories business objects. Each select fetches entity rows, copies
 * CategoryID, CategoryName and Description into new Categories objects through
 * ConvertEFToListOfBusinessObject or ConvertEFToBusinessObject, and returns them. Paged selects
 * clean the sort text with GetSortExpression and leave the sorting to the data layer. The unpaged
 * sorted overloads instead sort the converted list in memory with SortByExpressionAsync and the
 * three Comparison fields.
 */
using NwndEntFwkWaAPI.Models;
using EF = NwndEntFwkWaAPI.EF;
using NwndEntFwkWaAPI.DataLayer.Base;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NwndEntFwkWaAPI.BusinessObject.Base
{
    /// <summary>
    /// Represents a Categories Business Object base
    /// </summary>
    public class CategoriesBase : CategoriesModel
    {

        /// <summary>
        ///	To be used when we call Categories Business Object as a parameter.
        /// </summary>
        /// <returns>Categories Business Object</returns>
        public CategoriesBase()
        {
        }



        #region Public Methods
        /// <summary>
        /// SelectByPrimaryKeyAsync
        /// </summary>
        /// <param name="categoryID"></param>
        /// <returns></returns>
        public static async Task<Categories> SelectByPrimaryKeyAsync(int categoryID)
        {
            // Gives null when the data layer returns null, because ConvertEFToBusinessObject maps
            // a null entity to null.
            EF.Categories efCategories = await CategoriesDataLayerBase.SelectByPrimaryKeyAsync(categoryID);

            Categories objCategories = ConvertEFToBusinessObject(efCategories);

            return objCategories;
        }

        public static async Task<int> GetRecordCountAsync()
        {
            return await CategoriesDataLayerBase.GetRecordCountAsync();
        }

        public static async Task<int> GetRecordCountDynamicWhereAsync(int? categoryID, string categoryName)
        {
            return await CategoriesDataLayerBase.GetRecordCountDynamicWhereAsync(categoryID, categoryName);
        }

        public static async Task<List<Categories>> SelectSkipAndTakeAsync(int rows, int startRowIndex, string sortByExpression)
        {
            // Empty or null sort text becomes "CategoryID", and "CategoryName asc" becomes
            // "CategoryName", before the data layer applies it with the row offset and count.
            sortByExpression = GetSortExpression(sortByExpression);

            List<EF.Categories> efCategoriesCol = await CategoriesDataLayerBase.SelectSkipAndTakeAsync(sortByExpression, startRowIndex, rows);
                        
            List<Categories> objCategoriesCol = ConvertEFToListOfBusinessObject(efCategoriesCol);

            return objCategoriesCol;
        }

        public static async Task<List<Categories>> SelectSkipAndTakeDynamicWhereAsync(int? categoryID, string categoryName, int rows, int startRowIndex, string sortByExpression)
        {
            sortByExpression = GetSortExpression(sortByExpression);

            List<EF.Categories> efCategoriesCol = await CategoriesDataLayerBase.SelectSkipAndTakeDynamicWhereAsync(categoryID, categoryName, sortByExpression, startRowIndex, rows);
                        
            List<Categories> objCategoriesCol = ConvertEFToListOfBusinessObject(efCategoriesCol);

            return objCategoriesCol;
        }

        public static async Task<List<Categories>> SelectAllAsync()
        {
            List<EF.Categories> efCategoriesCol = await CategoriesDataLayerBase.SelectAllAsync();
            
            List<Categories> objCategoriesCol = ConvertEFToListOfBusinessObject(efCategoriesCol);

            return objCategoriesCol;
        }

        public static async Task<List<Categories>> SelectAllAsync(string sortByExpression)
        {
            // All rows are fetched unsorted, and the sorting happens afterwards in memory on the
            // converted list.
            List<EF.Categories> efCategoriesCol = await CategoriesDataLayerBase.SelectAllAsync();
            
            List<Categories> objCategoriesCol = ConvertEFToListOfBusinessObject(efCategoriesCol);

            return await CategoriesBase.SortByExpressionAsync(objCategoriesCol, sortByExpression);
        }

        public static async Task<List<Categories>> SelectAllDynamicWhereAsync(int? categoryID, string categoryName)
        {
            List<EF.Categories> efCategoriesCol = await CategoriesDataLayerBase.SelectAllDynamicWhereAsync(categoryID, categoryName);
            
            List<Categories> objCategoriesCol = ConvertEFToListOfBusinessObject(efCategoriesCol);

            return objCategoriesCol;
        }

        public static async Task<List<Categories>> SelectAllDynamicWhereAsync(int? categoryID, string categoryName, string sortByExpression)
        {
            // The filter goes to the data layer, but the sorting is done here in memory, as in the
            // unfiltered overload.
            List<EF.Categories> efCategoriesCol = await CategoriesDataLayerBase.SelectAllDynamicWhereAsync(categoryID, categoryName);
            
            List<Categories> objCategoriesCol = ConvertEFToListOfBusinessObject(efCategoriesCol);

            return await CategoriesBase.SortByExpressionAsync(objCategoriesCol, sortByExpression);
        }

        public static async Task<List<Categories>> SelectCategoriesDropDownListDataAsync()
        {
            List<EF.Categories> efCategoriesCol = await CategoriesDataLayerBase.SelectCategoriesDropDownListDataAsync();
            
            List<Categories> objCategoriesCol = ConvertEFToListOfBusinessObject(efCategoriesCol);

            return objCategoriesCol;
        }

        /// <summary>
        /// Sorts the given list in place and returns that same list. Example: "CategoryName DESC"
        /// sets isSortDescending, is trimmed to "CategoryName", is sorted by ByCategoryName and is
        /// then reversed.
        /// </summary>
        public static async Task<List<Categories>> SortByExpressionAsync(List<Categories> objCategoriesCol, string sortExpression)
        {
            // A null sortExpression throws here. The " desc" and " asc" suffixes are detected and
            // stripped in any letter case.
            bool isSortDescending = sortExpression.ToLower().Contains(" desc");
            if (isSortDescending)
            {
                sortExpression = sortExpression.Replace(" DESC", "", StringComparison.OrdinalIgnoreCase);
                sortExpression = sortExpression.Replace(" desc", "");
            }
            else
            {
                sortExpression = sortExpression.Replace(" ASC", "", StringComparison.OrdinalIgnoreCase);
                sortExpression = sortExpression.Replace(" asc", "");
            }

            // The match is exact and case-sensitive after the suffix is removed, so "categoryname"
            // or an unknown column reaches the default case and leaves the list order unchanged.
            switch (sortExpression)
            {
                case "CategoryID":
                    await Task.Run(() => objCategoriesCol.Sort(CategoriesBase.ByCategoryID));
                    break;
                case "CategoryName":
                    await Task.Run(() => objCategoriesCol.Sort(CategoriesBase.ByCategoryName));
                    break;
                case "Description":
                    await Task.Run(() => objCategoriesCol.Sort(CategoriesBase.ByDescription));
                    break;
                default:
                    break;
            }

            // Sorting ascending and then reversing gives descending order. This also runs for an
            // unrecognised column, so "Foo desc" returns the incoming list in reverse.
            if (isSortDescending) objCategoriesCol.Reverse();

            return objCategoriesCol;
        }

        #endregion

        #region Public Instance Methods
        /// <summary>
        /// Insert
        /// </summary>
        /// <returns></returns>
        public async Task<int> InsertAsync()
        {
            // Throws InvalidCastException if the instance is a CategoriesBase rather than a
            // Categories, because the data layer takes the derived type.
            Categories objCategories = (Categories)this;
            // Passes on the data layer's integer result unchanged.
            return await CategoriesDataLayerBase.InsertAsync(objCategories);
        }
        /// <summary>
        /// Update
        /// </summary>
        public async Task UpdateAsync()
        {
            // The same cast as in InsertAsync applies, so the instance must be a Categories.
            Categories objCategories = (Categories)this;
            await CategoriesDataLayerBase.UpdateAsync(objCategories);
        }
        /// <summary>
        /// Delete
        /// </summary>
        public static async Task DeleteAsync(int categoryID)
        {
            await Task.Run(() => CategoriesDataLayerBase.DeleteAsync(categoryID));
        }
        /// <summary>
        /// DeleteMultipleAsync
        /// </summary>
        public static async Task DeleteMultipleAsync(List<int> categoryIDList)
        {
            // The IDs are deleted one at a time in list order, and duplicates are passed on again.
            // A null list throws, and an exception from one delete stops the loop before the
            // remaining IDs.
            foreach (int id in categoryIDList)
            {
                await CategoriesDataLayerBase.DeleteAsync(id);
            }
        }
        #endregion

        private static string GetSortExpression(string sortByExpression)
        {
            // Only the lowercase " asc" suffix is stripped here, so "CategoryName desc" and
            // "CategoryName ASC" are passed on unchanged.
            if (string.IsNullOrEmpty(sortByExpression) || sortByExpression == " asc")
                sortByExpression = "CategoryID";
            else if (sortByExpression.Contains(" asc"))
                sortByExpression = sortByExpression.Replace(" asc", "");

            return sortByExpression;
        }

        private static List<Categories> ConvertEFToListOfBusinessObject(List<EF.Categories>efCategoriesCol)
        {
            // A null input list gives null rather than an empty list, so callers of the select
            // methods can receive null.
            List<Categories> objCategoriesCol = null;

            if (efCategoriesCol != null)
            {
                objCategoriesCol = new List<Categories>();
                foreach (EF.Categories efCategories in efCategoriesCol)
                {
                    Categories objCategories = ConvertEFToBusinessObject(efCategories);
                    // Null entries in the entity list are dropped, so the result can be shorter
                    // than the input.
                    if (objCategories != null) objCategoriesCol.Add(objCategories);
                }
            }

            return objCategoriesCol;
        }

        private static Categories ConvertEFToBusinessObject(EF.Categories efCategories)
        {
            Categories objCategories = null;

            if (efCategories != null)
            {
                // Only the three mapped columns are copied, and any other properties of the new
                // object keep their defaults.
                objCategories = new Categories();

                objCategories.CategoryID = efCategories.CategoryID;
                objCategories.CategoryName = efCategories.CategoryName;
                objCategories.Description = efCategories.Description;
            }

            return objCategories;
        }

        public static Comparison<Categories> ByCategoryID = delegate (Categories x, Categories y)
        {
            // Compares the integer IDs. A null element in the list would throw here.
            return x.CategoryID.CompareTo(y.CategoryID);
        };

        public static Comparison<Categories> ByCategoryName = delegate (Categories x, Categories y)
        {
            // A null name is compared as an empty string, so it sorts ahead of any non-empty name.
            // string.CompareTo uses the current culture.
            string xSortField = x.CategoryName ?? string.Empty;
            string ySortField = y.CategoryName ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };

        public static Comparison<Categories> ByDescription = delegate (Categories x, Categories y)
        { 
            // Null descriptions are handled the same way as in ByCategoryName, so they sort first
            // under the current culture's ordering.
            string xSortField = x.Description ?? string.Empty;
            string ySortField = y.Description ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };
    }
}
