/*
 * Converts product data from the data layer's EF.Products rows into the Products business type,
 * and exposes static queries, counts, in-memory sorting and deletes over it. Every query asks
 * ProductsDataLayerBase for EF rows and copies them field by field through
 * ConvertEFToBusinessObject. Paged queries first normalize their sort text with GetSortExpression.
 * SelectAllAsync with a sort argument instead fetches everything and sorts in memory through
 * SortByExpressionAsync and the Comparison delegates at the end. Instances carry lazily loaded
 * category and supplier lookups and save themselves through InsertAsync and UpdateAsync, which
 * cast to Products.
 */
using NwndEntFwkWaAPI.Models;
using EF = NwndEntFwkWaAPI.EF;
using NwndEntFwkWaAPI.DataLayer.Base;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NwndEntFwkWaAPI.BusinessObject.Base
{
    /// <summary>
    /// Represents a Products Business Object base
    /// </summary>
    public class ProductsBase : ProductsModel
    {

        /// <summary>
        ///	To be used when we call Products Business Object as a parameter.
        /// </summary>
        /// <returns>Products Business Object</returns>
        public ProductsBase()
        {
            // The lambdas read CategoryID and SupplierID only when Value is first read, not here,
            // so keys assigned after construction are the ones used. The resulting task is cached,
            // so each lookup runs at most once per instance. Reading Value while the matching ID
            // is null throws InvalidOperationException, and Lazy caches that too.
            Categories = new Lazy<Task<Categories>>(() => CategoriesBase.SelectByPrimaryKeyAsync(CategoryID.Value));
            Suppliers = new Lazy<Task<Suppliers>>(() => SuppliersBase.SelectByPrimaryKeyAsync(SupplierID.Value));
        }

        /// <summary>
        /// The category of CategoryID, loaded by key when first read.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore, Newtonsoft.Json.JsonIgnore, BindNever, ValidateNever]
        public Lazy<Task<Categories>> Categories { get; }

        /// <summary>
        /// The supplier of SupplierID, loaded by key when first read.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore, Newtonsoft.Json.JsonIgnore, BindNever, ValidateNever]
        public Lazy<Task<Suppliers>> Suppliers { get; }

        #region Public Methods
        public static async Task<Products> SelectByPrimaryKeyAsync(int productID)
        {
            // A null row from the data layer comes back as null, because ConvertEFToBusinessObject
            // maps null to null.
            EF.Products efProducts = await ProductsDataLayerBase.SelectByPrimaryKeyAsync(productID);
            return ConvertEFToBusinessObject(efProducts);
        }

        public static async Task<int> GetRecordCountAsync()
        {
            return await ProductsDataLayerBase.GetRecordCountAsync();
        }

        /// <summary>
        /// The nullable supplierID is handed over as is; how a null key is counted is decided by
        /// the data layer.
        /// </summary>
        public static async Task<int> GetRecordCountBySupplierIDAsync(int? supplierID)
        {
            return await ProductsDataLayerBase.GetRecordCountBySupplierIDAsync(supplierID);
        }

        public static async Task<int> GetRecordCountByCategoryIDAsync(int? categoryID)
        {
            return await ProductsDataLayerBase.GetRecordCountByCategoryIDAsync(categoryID);
        }

        public static async Task<int> GetRecordCountDynamicWhereAsync(int? productID, string productName, int? supplierID, int? categoryID, string quantityPerUnit, decimal? unitPrice, short? unitsInStock, short? unitsOnOrder, short? reorderLevel, bool? discontinued)
        {
            return await ProductsDataLayerBase.GetRecordCountDynamicWhereAsync(productID, productName, supplierID, categoryID, quantityPerUnit, unitPrice, unitsInStock, unitsOnOrder, reorderLevel, discontinued);
        }

        /// <summary>
        /// The data layer takes its arguments in a different order (sort expression, start index,
        /// rows) than this method does, so the call swaps them.
        /// </summary>
        public static async Task<List<Products>> SelectSkipAndTakeAsync(int rows, int startRowIndex, string sortByExpression)
        {
            // After normalizing, the data layer gets either a bare field name or one still
            // carrying a descending suffix.
            sortByExpression = GetSortExpression(sortByExpression);
            List<EF.Products> efProductsCol = await ProductsDataLayerBase.SelectSkipAndTakeAsync(sortByExpression, startRowIndex, rows);
            return ConvertEFToListOfBusinessObject(efProductsCol);
        }

        public static async Task<List<Products>> SelectSkipAndTakeBySupplierIDAsync(int rows, int startRowIndex, string sortByExpression, int? supplierID)
        {
            sortByExpression = GetSortExpression(sortByExpression);
            List<EF.Products> efProductsCol = await ProductsDataLayerBase.SelectSkipAndTakeBySupplierIDAsync(sortByExpression, startRowIndex, rows, supplierID);
            return ConvertEFToListOfBusinessObject(efProductsCol);
        }

        public static async Task<List<Products>> SelectSkipAndTakeByCategoryIDAsync(int rows, int startRowIndex, string sortByExpression, int? categoryID)
        {
            sortByExpression = GetSortExpression(sortByExpression);
            List<EF.Products> efProductsCol = await ProductsDataLayerBase.SelectSkipAndTakeByCategoryIDAsync(sortByExpression, startRowIndex, rows, categoryID);
            return ConvertEFToListOfBusinessObject(efProductsCol);
        }

        /// <summary>
        /// The filter values and the normalized sort go straight to the data layer; nothing is
        /// filtered here.
        /// </summary>
        public static async Task<List<Products>> SelectSkipAndTakeDynamicWhereAsync(int? productID, string productName, int? supplierID, int? categoryID, string quantityPerUnit, decimal? unitPrice, short? unitsInStock, short? unitsOnOrder, short? reorderLevel, bool? discontinued, int rows, int startRowIndex, string sortByExpression)
        {
            sortByExpression = GetSortExpression(sortByExpression);
            List<EF.Products> efProductsCol = await ProductsDataLayerBase.SelectSkipAndTakeDynamicWhereAsync(productID, productName, supplierID, categoryID, quantityPerUnit, unitPrice, unitsInStock, unitsOnOrder, reorderLevel, discontinued, sortByExpression, startRowIndex, rows);
            return ConvertEFToListOfBusinessObject(efProductsCol);
        }

        public static async Task<List<Products>> SelectAllAsync()
        {
            List<EF.Products> efProductsCol = await ProductsDataLayerBase.SelectAllAsync();
            return ConvertEFToListOfBusinessObject(efProductsCol);
        }

        public static async Task<List<Products>> SelectAllAsync(string sortByExpression)
        {
            // Unlike the paged queries, this loads every row and sorts in memory, and it skips
            // GetSortExpression, so an empty or unknown field leaves the data-layer order.
            List<EF.Products> efProductsCol = await ProductsDataLayerBase.SelectAllAsync();
            List<Products> objProductsCol = ConvertEFToListOfBusinessObject(efProductsCol);
            return await ProductsBase.SortByExpressionAsync(objProductsCol, sortByExpression);
        }

        public static async Task<List<Products>> SelectAllDynamicWhereAsync(int? productID, string productName, int? supplierID, int? categoryID, string quantityPerUnit, decimal? unitPrice, short? unitsInStock, short? unitsOnOrder, short? reorderLevel, bool? discontinued)
        {
            List<EF.Products> efProductsCol = await ProductsDataLayerBase.SelectAllDynamicWhereAsync(productID, productName, supplierID, categoryID, quantityPerUnit, unitPrice, unitsInStock, unitsOnOrder, reorderLevel, discontinued);
            return ConvertEFToListOfBusinessObject(efProductsCol);
        }

        /// <summary>
        /// Converted like any other query; which columns are filled depends on what the data layer
        /// returns.
        /// </summary>
        public static async Task<List<Products>> SelectProductsDropDownListDataAsync()
        {
            List<EF.Products> efProductsCol = await ProductsDataLayerBase.SelectProductsDropDownListDataAsync();
            return ConvertEFToListOfBusinessObject(efProductsCol);
        }

        /// <summary>
        /// Sorts the given list in place and returns the same instance. sortExpression must not be
        /// null, because ToLower is called on it.
        /// </summary>
        public static async Task<List<Products>> SortByExpressionAsync(List<Products> objProductsCol, string sortExpression)
        {
            // Descending is detected by " desc" anywhere in the lowercased text, e.g. "UnitPrice
            // DESC" is true and the suffix is then stripped to leave "UnitPrice".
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

            // Names match exactly and case-sensitively; an unknown name hits default and leaves
            // the order as it was.
            switch (sortExpression)
            {
                case "ProductID":
                    // Task.Run moves the synchronous sort onto the thread pool, and the list is
                    // mutated there, so callers must not touch it until the await completes.
                    await Task.Run(() => objProductsCol.Sort(ProductsBase.ByProductID));
                    break;
                case "ProductName":
                    await Task.Run(() => objProductsCol.Sort(ProductsBase.ByProductName));
                    break;
                case "SupplierID":
                    await Task.Run(() => objProductsCol.Sort(ProductsBase.BySupplierID));
                    break;
                case "CategoryID":
                    await Task.Run(() => objProductsCol.Sort(ProductsBase.ByCategoryID));
                    break;
                case "QuantityPerUnit":
                    await Task.Run(() => objProductsCol.Sort(ProductsBase.ByQuantityPerUnit));
                    break;
                case "UnitPrice":
                    await Task.Run(() => objProductsCol.Sort(ProductsBase.ByUnitPrice));
                    break;
                case "UnitsInStock":
                    await Task.Run(() => objProductsCol.Sort(ProductsBase.ByUnitsInStock));
                    break;
                case "UnitsOnOrder":
                    await Task.Run(() => objProductsCol.Sort(ProductsBase.ByUnitsOnOrder));
                    break;
                case "ReorderLevel":
                    await Task.Run(() => objProductsCol.Sort(ProductsBase.ByReorderLevel));
                    break;
                case "Discontinued":
                    await Task.Run(() => objProductsCol.Sort(ProductsBase.ByDiscontinued));
                    break;
                default:
                    break;
            }

            // Descending is produced by sorting ascending and then reversing, so the reversal also
            // happens for an unknown field and flips the incoming order.
            if (isSortDescending) objProductsCol.Reverse();

            return objProductsCol;
        }

        #endregion

        #region Public Instance Methods
        public async Task<int> InsertAsync()
        {
            // The cast needs the instance to really be a Products; on a plain ProductsBase it
            // throws InvalidCastException.
            Products objProducts = (Products)this;
            // Returns whatever int the data layer's insert hands back.
            return await ProductsDataLayerBase.InsertAsync(objProducts);
        }

        public async Task UpdateAsync()
        {
            // The same cast rule as InsertAsync applies before the update is passed on.
            Products objProducts = (Products)this;
            await ProductsDataLayerBase.UpdateAsync(objProducts);
        }

        public static async Task DeleteAsync(int productID)
        {
            await ProductsDataLayerBase.DeleteAsync(productID);
        }

        /// <summary>
        /// Deletes one id at a time in list order; if a call throws, earlier ids stay deleted and
        /// later ones are not attempted. An empty list does nothing, and a null list throws.
        /// </summary>
        public static async Task DeleteMultipleAsync(List<int> productIDList)
        {
            foreach (int id in productIDList)
            {
                await ProductsDataLayerBase.DeleteAsync(id);
            }
        }
        #endregion

        /// <summary>
        /// E.g. null or " asc" becomes "ProductID", "ProductName asc" becomes "ProductName", and
        /// "ProductName desc" is left as is. Only a lowercase " asc" is removed, so "ProductName
        /// ASC" passes through unchanged.
        /// </summary>
        private static string GetSortExpression(string sortByExpression)
        {
            if (string.IsNullOrEmpty(sortByExpression) || sortByExpression == " asc")
                sortByExpression = "ProductID";
            else if (sortByExpression.Contains(" asc"))
                sortByExpression = sortByExpression.Replace(" asc", "");

            return sortByExpression;
        }

        /// <summary>
        /// A null input gives null, not an empty list, and null entries are skipped, so the output
        /// can be shorter than the input.
        /// </summary>
        private static List<Products> ConvertEFToListOfBusinessObject(List<EF.Products> efProductsCol)
        {
            List<Products> objProductsCol = null;

            if (efProductsCol != null)
            {
                objProductsCol = new List<Products>();
                foreach (EF.Products efProducts in efProductsCol)
                {
                    Products objProducts = ConvertEFToBusinessObject(efProducts);
                    if (objProducts != null) objProductsCol.Add(objProducts);
                }
            }

            return objProductsCol;
        }

        /// <summary>
        /// Copies the ten scalar columns one by one; a column added to both types has to be added
        /// here as well or it stays at its default.
        /// </summary>
        private static Products ConvertEFToBusinessObject(EF.Products efProducts)
        {
            Products objProducts = null;

            if (efProducts != null)
            {
                objProducts = new Products();

                objProducts.ProductID = efProducts.ProductID;
                objProducts.ProductName = efProducts.ProductName;
                objProducts.SupplierID = efProducts.SupplierID;
                objProducts.CategoryID = efProducts.CategoryID;
                objProducts.QuantityPerUnit = efProducts.QuantityPerUnit;
                objProducts.UnitPrice = efProducts.UnitPrice;
                objProducts.UnitsInStock = efProducts.UnitsInStock;
                objProducts.UnitsOnOrder = efProducts.UnitsOnOrder;
                objProducts.ReorderLevel = efProducts.ReorderLevel;
                objProducts.Discontinued = efProducts.Discontinued;
            }

            return objProducts;
        }

        /// <summary>
        /// Plain ascending order on the integer key, for use with List.Sort.
        /// </summary>
        public static Comparison<Products> ByProductID = delegate (Products x, Products y)
        {
            return x.ProductID.CompareTo(y.ProductID);
        };

        /// <summary>
        /// A null name is treated as empty, so it sorts together with empty strings ahead of other
        /// text; string.CompareTo uses the current culture.
        /// </summary>
        public static Comparison<Products> ByProductName = delegate (Products x, Products y)
        {
            string xSortField = x.ProductName ?? string.Empty;
            string ySortField = y.ProductName ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };

        public static Comparison<Products> BySupplierID = delegate (Products x, Products y)
        {
            // Nullable.Compare puts null before any value, so products without a supplier sort
            // first in ascending order.
            return Nullable.Compare(x.SupplierID, y.SupplierID);
        };

        public static Comparison<Products> ByCategoryID = delegate (Products x, Products y)
        {
            return Nullable.Compare(x.CategoryID, y.CategoryID);
        };

        public static Comparison<Products> ByQuantityPerUnit = delegate (Products x, Products y)
        {
            // Same rule as product names: null counts as empty, and the comparison uses the
            // current culture.
            string xSortField = x.QuantityPerUnit ?? string.Empty;
            string ySortField = y.QuantityPerUnit ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };

        public static Comparison<Products> ByUnitPrice = delegate (Products x, Products y)
        {
            // Null prices sort before every value; the same null-first rule applies to the stock,
            // order and reorder comparisons below.
            return Nullable.Compare(x.UnitPrice, y.UnitPrice);
        };

        public static Comparison<Products> ByUnitsInStock = delegate (Products x, Products y)
        {
            return Nullable.Compare(x.UnitsInStock, y.UnitsInStock);
        };

        public static Comparison<Products> ByUnitsOnOrder = delegate (Products x, Products y)
        {
            return Nullable.Compare(x.UnitsOnOrder, y.UnitsOnOrder);
        };

        public static Comparison<Products> ByReorderLevel = delegate (Products x, Products y)
        {
            return Nullable.Compare(x.ReorderLevel, y.ReorderLevel);
        };

        public static Comparison<Products> ByDiscontinued = delegate (Products x, Products y)
        {
            // false orders before true, so products not marked discontinued come first in
            // ascending order.
            return x.Discontinued.CompareTo(y.Discontinued);
        };
    }
}
