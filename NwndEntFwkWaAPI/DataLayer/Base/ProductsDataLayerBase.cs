/*
 * Builds EF Core queries over the Products table and runs them asynchronously, returning
 * EF.Products entities or counts. The filtered methods share DynamicWhere, which turns optional
 * arguments into one Where clause. The paged methods hand that query, or a foreign-key filter, to
 * SortSkipAndTakeAsync, which orders it and applies Skip and Take in the database. Insert and
 * update copy the business object's fields onto an entity and save it. Update and delete first
 * load the row by key and do nothing when it is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using NwndEntFwkWaAPI.EF;

namespace NwndEntFwkWaAPI.DataLayer.Base
{
    /// <summary>
    /// Static data-access methods for the Products table. Every method creates its own
    /// NorthwindContext, so no change tracking or loaded entity is shared between calls.
    /// </summary>
    internal class ProductsDataLayerBase
    {
        internal ProductsDataLayerBase()
        {
        }

        /// <summary>
        /// FirstOrDefaultAsync returns null when no product has that key. The using declaration
        /// disposes the context only after the awaited query completes, so the caller gets an
        /// entity no longer attached to a live context.
        /// </summary>
        internal static async Task<Products> SelectByPrimaryKeyAsync(int productID)
        {
            using NorthwindContext context = new NorthwindContext();
            return await context.Products.Where(p => p.ProductID == productID).FirstOrDefaultAsync();
        }

        internal static async Task<int> GetRecordCountAsync()
        {
            using NorthwindContext context = new NorthwindContext();
            return await context.Products.CountAsync();
        }

        /// <summary>
        /// By default EF Core compares nullable values with C# null semantics. So a null supplierID
        /// counts products whose SupplierID is null, rather than matching nothing.
        /// </summary>
        internal static async Task<int> GetRecordCountBySupplierIDAsync(int? supplierID)
        {
            using NorthwindContext context = new NorthwindContext();
            return await context.Products.Where(p => p.SupplierID == supplierID).CountAsync();
        }

        /// <summary>
        /// As with the supplier count, a null categoryID counts products that have no category.
        /// </summary>
        internal static async Task<int> GetRecordCountByCategoryIDAsync(int? categoryID)
        {
            using NorthwindContext context = new NorthwindContext();
            return await context.Products.Where(p => p.CategoryID == categoryID).CountAsync();
        }

        /// <summary>
        /// Counts, in the database, the same rows that SelectAllDynamicWhereAsync would return.
        /// </summary>
        internal static async Task<int> GetRecordCountDynamicWhereAsync(int? productID, string productName, int? supplierID, int? categoryID, string quantityPerUnit, decimal? unitPrice, short? unitsInStock, short? unitsOnOrder, short? reorderLevel, bool? discontinued)
        {
            using NorthwindContext context = new NorthwindContext();
            return await DynamicWhere(context, productID, productName, supplierID, categoryID, quantityPerUnit, unitPrice, unitsInStock, unitsOnOrder, reorderLevel, discontinued).CountAsync();
        }

        /// <summary>
        /// sortByExpression must not be null, because SortSkipAndTakeAsync calls Contains on it.
        /// </summary>
        internal static async Task<List<Products>> SelectSkipAndTakeAsync(string sortByExpression, int startRowIndex, int rows)
        {
            using NorthwindContext context = new NorthwindContext();
            return await SortSkipAndTakeAsync(context.Products, sortByExpression, startRowIndex, rows);
        }

        /// <summary>
        /// The supplier filter is composed into the query before sorting and paging, so Skip and
        /// Take count only that supplier's products. A null supplierID selects products with no
        /// supplier.
        /// </summary>
        internal static async Task<List<Products>> SelectSkipAndTakeBySupplierIDAsync(string sortByExpression, int startRowIndex, int rows, int? supplierID)
        {
            using NorthwindContext context = new NorthwindContext();
            return await SortSkipAndTakeAsync(context.Products.Where(p => p.SupplierID == supplierID), sortByExpression, startRowIndex, rows);
        }

        internal static async Task<List<Products>> SelectSkipAndTakeByCategoryIDAsync(string sortByExpression, int startRowIndex, int rows, int? categoryID)
        {
            using NorthwindContext context = new NorthwindContext();
            return await SortSkipAndTakeAsync(context.Products.Where(p => p.CategoryID == categoryID), sortByExpression, startRowIndex, rows);
        }

        internal static async Task<List<Products>> SelectSkipAndTakeDynamicWhereAsync(int? productID, string productName, int? supplierID, int? categoryID, string quantityPerUnit, decimal? unitPrice, short? unitsInStock, short? unitsOnOrder, short? reorderLevel, bool? discontinued, string sortByExpression, int startRowIndex, int rows)
        {
            using NorthwindContext context = new NorthwindContext();
            return await SortSkipAndTakeAsync(DynamicWhere(context, productID, productName, supplierID, categoryID, quantityPerUnit, unitPrice, unitsInStock, unitsOnOrder, reorderLevel, discontinued), sortByExpression, startRowIndex, rows);
        }

        /// <summary>
        /// No ordering is added, so the row order is whatever the database returns.
        /// </summary>
        internal static async Task<List<Products>> SelectAllAsync()
        {
            using NorthwindContext context = new NorthwindContext();
            return await context.Products.ToListAsync();
        }

        internal static async Task<List<Products>> SelectAllDynamicWhereAsync(int? productID, string productName, int? supplierID, int? categoryID, string quantityPerUnit, decimal? unitPrice, short? unitsInStock, short? unitsOnOrder, short? reorderLevel, bool? discontinued)
        {
            using NorthwindContext context = new NorthwindContext();
            return await DynamicWhere(context, productID, productName, supplierID, categoryID, quantityPerUnit, unitPrice, unitsInStock, unitsOnOrder, reorderLevel, discontinued).ToListAsync();
        }

        /// <summary>
        /// Only ProductID and ProductName are filled, for pick lists.
        /// </summary>
        internal static async Task<List<Products>> SelectProductsDropDownListDataAsync()
        {
            using NorthwindContext context = new NorthwindContext();
            // The projection creates new Products objects that are not tracked. Every other
            // property keeps its default value, so Discontinued reads false and the nullable
            // fields read null whatever is stored.
            return await context.Products.Select(p => new Products { ProductID = p.ProductID, ProductName = p.ProductName }).ToListAsync();
        }

        /// <summary>
        /// ProductID is not copied. EF Core treats the int key as database-generated and, after
        /// SaveChangesAsync, writes the new key back into efProducts, which is why the method can
        /// return it.
        /// </summary>
        internal static async Task<int> InsertAsync(BusinessObject.Products objProducts)
        {
            using NorthwindContext context = new NorthwindContext();
            Products efProducts = new Products();
            efProducts.ProductName = objProducts.ProductName;
            efProducts.SupplierID = objProducts.SupplierID;
            efProducts.CategoryID = objProducts.CategoryID;
            efProducts.QuantityPerUnit = objProducts.QuantityPerUnit;
            efProducts.UnitPrice = objProducts.UnitPrice;
            efProducts.UnitsInStock = objProducts.UnitsInStock;
            efProducts.UnitsOnOrder = objProducts.UnitsOnOrder;
            efProducts.ReorderLevel = objProducts.ReorderLevel;
            efProducts.Discontinued = objProducts.Discontinued;
            context.Products.Add(efProducts);
            await context.SaveChangesAsync();
            return efProducts.ProductID;
        }

        /// <summary>
        /// The row is loaded into the context so change tracking can see which properties the
        /// assignments alter; SaveChangesAsync then updates only those columns. If no row has
        /// objProducts.ProductID, nothing is saved and no error is raised. ProductID itself is
        /// never changed.
        /// </summary>
        internal static async Task UpdateAsync(BusinessObject.Products objProducts)
        {
            using NorthwindContext context = new NorthwindContext();
            Products efProducts = await context.Products.Where(p => p.ProductID == objProducts.ProductID).FirstOrDefaultAsync();
            if (efProducts != null)
            {
                efProducts.ProductName = objProducts.ProductName;
                efProducts.SupplierID = objProducts.SupplierID;
                efProducts.CategoryID = objProducts.CategoryID;
                efProducts.QuantityPerUnit = objProducts.QuantityPerUnit;
                efProducts.UnitPrice = objProducts.UnitPrice;
                efProducts.UnitsInStock = objProducts.UnitsInStock;
                efProducts.UnitsOnOrder = objProducts.UnitsOnOrder;
                efProducts.ReorderLevel = objProducts.ReorderLevel;
                efProducts.Discontinued = objProducts.Discontinued;
                await context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Remove needs a tracked entity, so the row is read first and then deleted, which takes
        /// two round trips. A missing id is a silent no-op.
        /// </summary>
        internal static async Task DeleteAsync(int productID)
        {
            using NorthwindContext context = new NorthwindContext();
            Products efProducts = await context.Products.Where(p => p.ProductID == productID).FirstOrDefaultAsync();
            if (efProducts != null)
            {
                context.Products.Remove(efProducts);
                await context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Each test applies only when its argument is given; strings match as substrings.
        /// </summary>
        private static IQueryable<Products> DynamicWhere(NorthwindContext context, int? productID, string productName, int? supplierID, int? categoryID, string quantityPerUnit, decimal? unitPrice, short? unitsInStock, short? unitsOnOrder, short? reorderLevel, bool? discontinued)
        {
            // Each clause reads "argument absent OR column matches", so absent arguments drop out.
            // Example: productName "Ch", supplierID 1, discontinued false and the rest null yields
            // products of supplier 1, whose name contains "Ch", that are not discontinued. Null
            // and empty strings both count as absent, but numeric and bool arguments are absent
            // only when null, so 0 or false still filter.
            return context.Products.Where(
                p =>
                (productID == null || p.ProductID == productID) &&
                (String.IsNullOrEmpty(productName) || p.ProductName.Contains(productName)) &&
                (supplierID == null || p.SupplierID == supplierID) &&
                (categoryID == null || p.CategoryID == categoryID) &&
                (String.IsNullOrEmpty(quantityPerUnit) || p.QuantityPerUnit.Contains(quantityPerUnit)) &&
                (unitPrice == null || p.UnitPrice == unitPrice) &&
                (unitsInStock == null || p.UnitsInStock == unitsInStock) &&
                (unitsOnOrder == null || p.UnitsOnOrder == unitsOnOrder) &&
                (reorderLevel == null || p.ReorderLevel == reorderLevel) &&
                (discontinued == null || p.Discontinued == discontinued));
        }

        /// <summary>
        /// Only a lowercase " desc" suffix sorts descending, and each case must match the whole
        /// expression; anything else sorts by ProductID.
        /// </summary>
        private static async Task<List<Products>> SortSkipAndTakeAsync(IQueryable<Products> query, string sortByExpression, int startRowIndex, int rows)
        {
            // sortByExpression must not be null. Ordering comes before Skip and Take, so each page
            // is cut from the sorted sequence. For example, startRowIndex 20 and rows 10 return
            // the 21st through 30th rows in that order.
            if (sortByExpression.Contains(" desc"))
            {
                switch (sortByExpression)
                {
                    case "ProductName desc":
                        return await query.OrderByDescending(p => p.ProductName).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "SupplierID desc":
                        return await query.OrderByDescending(p => p.SupplierID).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "CategoryID desc":
                        return await query.OrderByDescending(p => p.CategoryID).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "QuantityPerUnit desc":
                        return await query.OrderByDescending(p => p.QuantityPerUnit).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "UnitPrice desc":
                        return await query.OrderByDescending(p => p.UnitPrice).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "UnitsInStock desc":
                        return await query.OrderByDescending(p => p.UnitsInStock).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "UnitsOnOrder desc":
                        return await query.OrderByDescending(p => p.UnitsOnOrder).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "ReorderLevel desc":
                        return await query.OrderByDescending(p => p.ReorderLevel).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Discontinued desc":
                        return await query.OrderByDescending(p => p.Discontinued).Skip(startRowIndex).Take(rows).ToListAsync();
                    default:
                        // "ProductID desc" has no case of its own and arrives here, giving
                        // descending ProductID order, as does any other text containing " desc".
                        return await query.OrderByDescending(p => p.ProductID).Skip(startRowIndex).Take(rows).ToListAsync();
                }
            }
            else
            {
                switch (sortByExpression)
                {
                    case "ProductName":
                        return await query.OrderBy(p => p.ProductName).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "SupplierID":
                        return await query.OrderBy(p => p.SupplierID).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "CategoryID":
                        return await query.OrderBy(p => p.CategoryID).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "QuantityPerUnit":
                        return await query.OrderBy(p => p.QuantityPerUnit).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "UnitPrice":
                        return await query.OrderBy(p => p.UnitPrice).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "UnitsInStock":
                        return await query.OrderBy(p => p.UnitsInStock).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "UnitsOnOrder":
                        return await query.OrderBy(p => p.UnitsOnOrder).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "ReorderLevel":
                        return await query.OrderBy(p => p.ReorderLevel).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Discontinued":
                        return await query.OrderBy(p => p.Discontinued).Skip(startRowIndex).Take(rows).ToListAsync();
                    default:
                        // "ProductID", an uppercase "DESC" suffix and any unrecognized name all
                        // end here, ordered by ascending ProductID.
                        return await query.OrderBy(p => p.ProductID).Skip(startRowIndex).Take(rows).ToListAsync();
                }
            }
        }
    }
}
