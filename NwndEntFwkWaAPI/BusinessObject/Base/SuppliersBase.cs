/*
 * Static methods fetch, count, page and delete suppliers through SuppliersDataLayerBase. Each
 * returned EF.Suppliers entity becomes a Suppliers business object by copying its fields, and the
 * instance methods insert or update the current object. The paged queries first normalize the sort
 * expression with GetSortExpression and leave the sorting to the data layer. SelectAllAsync with a
 * sort expression instead sorts the converted list in memory through SortByExpressionAsync and the
 * Comparison delegates at the end of the class. No state is kept between calls: every method
 * forwards to the data layer and converts what comes back.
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
    /// Represents a Suppliers Business Object base
    /// </summary>
    public class SuppliersBase : SuppliersModel
    {

        /// <summary>
        ///	To be used when we call Suppliers Business Object as a parameter.
        /// </summary>
        /// <returns>Suppliers Business Object</returns>
        public SuppliersBase()
        {
        }

        #region Public Methods
        /// <summary>
        /// Returns null when the data layer yields no entity, because ConvertEFToBusinessObject
        /// maps a null entity to null.
        /// </summary>
        public static async Task<Suppliers> SelectByPrimaryKeyAsync(int supplierID)
        {
            EF.Suppliers efSuppliers = await SuppliersDataLayerBase.SelectByPrimaryKeyAsync(supplierID);
            return ConvertEFToBusinessObject(efSuppliers);
        }

        public static async Task<int> GetRecordCountAsync()
        {
            return await SuppliersDataLayerBase.GetRecordCountAsync();
        }

        /// <summary>
        /// The arguments pass through unchanged; SuppliersDataLayerBase decides how a null or empty
        /// value acts as a filter.
        /// </summary>
        public static async Task<int> GetRecordCountDynamicWhereAsync(int? supplierID, string companyName, string contactName, string contactTitle, string address, string city, string region1, string postalCode, string country, string phone, string fax)
        {
            return await SuppliersDataLayerBase.GetRecordCountDynamicWhereAsync(supplierID, companyName, contactName, contactTitle, address, city, region1, postalCode, country, phone, fax);
        }

        /// <summary>
        /// startRowIndex is the number of rows to skip and rows is the page size. They reach the
        /// data layer in the order sort, start, rows. A null, empty or bare " asc" expression
        /// becomes "SupplierID", so an unsorted request still sends a column name.
        /// </summary>
        public static async Task<List<Suppliers>> SelectSkipAndTakeAsync(int rows, int startRowIndex, string sortByExpression)
        {
            sortByExpression = GetSortExpression(sortByExpression);
            List<EF.Suppliers> efSuppliersCol = await SuppliersDataLayerBase.SelectSkipAndTakeAsync(sortByExpression, startRowIndex, rows);
            return ConvertEFToListOfBusinessObject(efSuppliersCol);
        }

        public static async Task<List<Suppliers>> SelectSkipAndTakeDynamicWhereAsync(int? supplierID, string companyName, string contactName, string contactTitle, string address, string city, string region1, string postalCode, string country, string phone, string fax, int rows, int startRowIndex, string sortByExpression)
        {
            sortByExpression = GetSortExpression(sortByExpression);
            List<EF.Suppliers> efSuppliersCol = await SuppliersDataLayerBase.SelectSkipAndTakeDynamicWhereAsync(supplierID, companyName, contactName, contactTitle, address, city, region1, postalCode, country, phone, fax, sortByExpression, startRowIndex, rows);
            return ConvertEFToListOfBusinessObject(efSuppliersCol);
        }

        public static async Task<List<Suppliers>> SelectAllAsync()
        {
            List<EF.Suppliers> efSuppliersCol = await SuppliersDataLayerBase.SelectAllAsync();
            return ConvertEFToListOfBusinessObject(efSuppliersCol);
        }

        /// <summary>
        /// Unlike the paged methods, this sorts in memory after loading every row, and the
        /// expression does not pass through GetSortExpression. sortByExpression must not be null,
        /// because SortByExpressionAsync calls ToLower on it.
        /// </summary>
        public static async Task<List<Suppliers>> SelectAllAsync(string sortByExpression)
        {
            List<EF.Suppliers> efSuppliersCol = await SuppliersDataLayerBase.SelectAllAsync();
            List<Suppliers> objSuppliersCol = ConvertEFToListOfBusinessObject(efSuppliersCol);
            return await SuppliersBase.SortByExpressionAsync(objSuppliersCol, sortByExpression);
        }

        public static async Task<List<Suppliers>> SelectAllDynamicWhereAsync(int? supplierID, string companyName, string contactName, string contactTitle, string address, string city, string region1, string postalCode, string country, string phone, string fax)
        {
            List<EF.Suppliers> efSuppliersCol = await SuppliersDataLayerBase.SelectAllDynamicWhereAsync(supplierID, companyName, contactName, contactTitle, address, city, region1, postalCode, country, phone, fax);
            return ConvertEFToListOfBusinessObject(efSuppliersCol);
        }

        /// <summary>
        /// Conversion copies every field, so the result holds exactly what the data layer's
        /// entities contain.
        /// </summary>
        public static async Task<List<Suppliers>> SelectSuppliersDropDownListDataAsync()
        {
            List<EF.Suppliers> efSuppliersCol = await SuppliersDataLayerBase.SelectSuppliersDropDownListDataAsync();
            return ConvertEFToListOfBusinessObject(efSuppliersCol);
        }

        /// <summary>
        /// Sorts the given list in place and returns that same list instance. The direction marker
        /// is detected case-insensitively. For "City DESC", ToLower finds " desc", the Replace
        /// strips it to "City", ByCity sorts ascending, and Reverse turns that into descending.
        /// What is left must equal a property name exactly and case-sensitively. Any other text
        /// falls to the default case, which keeps the current order, and that order is still
        /// reversed if a descending marker was present.
        /// </summary>
        public static async Task<List<Suppliers>> SortByExpressionAsync(List<Suppliers> objSuppliersCol, string sortExpression)
        {
            bool isSortDescending = sortExpression.ToLower().Contains(" desc");
            if (isSortDescending)
            {
                sortExpression = sortExpression.Replace(" DESC", "", StringComparison.OrdinalIgnoreCase);
                sortExpression = sortExpression.Replace(" desc", "");
            }
            else
            {
                // With no descending marker, an " asc" suffix in any casing is removed the same
                // way, so "City asc", "City ASC" and "City" sort identically. Replace removes
                // every occurrence, not only a trailing one.
                sortExpression = sortExpression.Replace(" ASC", "", StringComparison.OrdinalIgnoreCase);
                sortExpression = sortExpression.Replace(" asc", "");
            }

            switch (sortExpression)
            {
                case "SupplierID":
                    // Task.Run moves the synchronous List.Sort onto a thread-pool thread. The
                    // await resumes only after the sort finishes, so Reverse below always sees the
                    // sorted list.
                    await Task.Run(() => objSuppliersCol.Sort(SuppliersBase.BySupplierID));
                    break;
                case "CompanyName":
                    await Task.Run(() => objSuppliersCol.Sort(SuppliersBase.ByCompanyName));
                    break;
                case "ContactName":
                    await Task.Run(() => objSuppliersCol.Sort(SuppliersBase.ByContactName));
                    break;
                case "ContactTitle":
                    await Task.Run(() => objSuppliersCol.Sort(SuppliersBase.ByContactTitle));
                    break;
                case "Address":
                    await Task.Run(() => objSuppliersCol.Sort(SuppliersBase.ByAddress));
                    break;
                case "City":
                    await Task.Run(() => objSuppliersCol.Sort(SuppliersBase.ByCity));
                    break;
                case "Region1":
                    await Task.Run(() => objSuppliersCol.Sort(SuppliersBase.ByRegion1));
                    break;
                case "PostalCode":
                    await Task.Run(() => objSuppliersCol.Sort(SuppliersBase.ByPostalCode));
                    break;
                case "Country":
                    await Task.Run(() => objSuppliersCol.Sort(SuppliersBase.ByCountry));
                    break;
                case "Phone":
                    await Task.Run(() => objSuppliersCol.Sort(SuppliersBase.ByPhone));
                    break;
                case "Fax":
                    await Task.Run(() => objSuppliersCol.Sort(SuppliersBase.ByFax));
                    break;
                case "HomePage":
                    await Task.Run(() => objSuppliersCol.Sort(SuppliersBase.ByHomePage));
                    break;
                default:
                    break;
            }

            // Reversing an ascending sort gives descending order; rows with equal keys also swap
            // their relative order.
            if (isSortDescending) objSuppliersCol.Reverse();

            return objSuppliersCol;
        }

        #endregion

        #region Public Instance Methods
        /// <summary>
        /// The cast succeeds only when this instance really is a Suppliers; on a plain
        /// SuppliersBase it throws InvalidCastException. The method returns whatever int
        /// SuppliersDataLayerBase.InsertAsync returns.
        /// </summary>
        public async Task<int> InsertAsync()
        {
            Suppliers objSuppliers = (Suppliers)this;
            return await SuppliersDataLayerBase.InsertAsync(objSuppliers);
        }

        /// <summary>
        /// The same cast rule as InsertAsync applies, and all field handling is left to the data
        /// layer.
        /// </summary>
        public async Task UpdateAsync()
        {
            Suppliers objSuppliers = (Suppliers)this;
            await SuppliersDataLayerBase.UpdateAsync(objSuppliers);
        }

        public static async Task DeleteAsync(int supplierID)
        {
            await SuppliersDataLayerBase.DeleteAsync(supplierID);
        }

        /// <summary>
        /// Ids are deleted one at a time in list order, and each call is awaited before the next.
        /// An exception stops the loop, so later ids are not attempted. A duplicate id is passed to
        /// DeleteAsync again. An empty list does nothing, and a null list throws at the foreach.
        /// </summary>
        public static async Task DeleteMultipleAsync(List<int> supplierIDList)
        {
            foreach (int id in supplierIDList)
            {
                await SuppliersDataLayerBase.DeleteAsync(id);
            }
        }
        #endregion

        /// <summary>
        /// Only the lowercase " asc" form is handled. Null, "" or " asc" alone become "SupplierID",
        /// and "City asc" becomes "City". "City desc" and "City ASC" pass through unchanged for the
        /// data layer to interpret.
        /// </summary>
        private static string GetSortExpression(string sortByExpression)
        {
            if (string.IsNullOrEmpty(sortByExpression) || sortByExpression == " asc")
                sortByExpression = "SupplierID";
            else if (sortByExpression.Contains(" asc"))
                sortByExpression = sortByExpression.Replace(" asc", "");

            return sortByExpression;
        }

        /// <summary>
        /// Returns null, not an empty list, when the input is null. Null entries are skipped, so
        /// the result can be shorter than the input.
        /// </summary>
        private static List<Suppliers> ConvertEFToListOfBusinessObject(List<EF.Suppliers> efSuppliersCol)
        {
            List<Suppliers> objSuppliersCol = null;

            if (efSuppliersCol != null)
            {
                objSuppliersCol = new List<Suppliers>();
                foreach (EF.Suppliers efSuppliers in efSuppliersCol)
                {
                    Suppliers objSuppliers = ConvertEFToBusinessObject(efSuppliers);
                    if (objSuppliers != null) objSuppliersCol.Add(objSuppliers);
                }
            }

            return objSuppliersCol;
        }

        /// <summary>
        /// Copies each column one to one, including HomePage, and a null entity gives null. A field
        /// added to the entity must be copied here to reach callers.
        /// </summary>
        private static Suppliers ConvertEFToBusinessObject(EF.Suppliers efSuppliers)
        {
            Suppliers objSuppliers = null;

            if (efSuppliers != null)
            {
                objSuppliers = new Suppliers();

                objSuppliers.SupplierID = efSuppliers.SupplierID;
                objSuppliers.CompanyName = efSuppliers.CompanyName;
                objSuppliers.ContactName = efSuppliers.ContactName;
                objSuppliers.ContactTitle = efSuppliers.ContactTitle;
                objSuppliers.Address = efSuppliers.Address;
                objSuppliers.City = efSuppliers.City;
                objSuppliers.Region1 = efSuppliers.Region1;
                objSuppliers.PostalCode = efSuppliers.PostalCode;
                objSuppliers.Country = efSuppliers.Country;
                objSuppliers.Phone = efSuppliers.Phone;
                objSuppliers.Fax = efSuppliers.Fax;
                objSuppliers.HomePage = efSuppliers.HomePage;
            }

            return objSuppliers;
        }

        /// <summary>
        /// Compares SupplierID numerically in ascending order; the By delegates below are used by
        /// List.Sort in SortByExpressionAsync.
        /// </summary>
        public static Comparison<Suppliers> BySupplierID = delegate (Suppliers x, Suppliers y)
        {
            return x.SupplierID.CompareTo(y.SupplierID);
        };

        /// <summary>
        /// A null value counts as an empty string, so it sorts before any non-empty text.
        /// string.CompareTo uses the current culture's rules, so the order can change with culture
        /// settings. The string comparers below work the same way.
        /// </summary>
        public static Comparison<Suppliers> ByCompanyName = delegate (Suppliers x, Suppliers y)
        {
            string xSortField = x.CompanyName ?? string.Empty;
            string ySortField = y.CompanyName ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };

        public static Comparison<Suppliers> ByContactName = delegate (Suppliers x, Suppliers y)
        {
            string xSortField = x.ContactName ?? string.Empty;
            string ySortField = y.ContactName ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };

        public static Comparison<Suppliers> ByContactTitle = delegate (Suppliers x, Suppliers y)
        {
            string xSortField = x.ContactTitle ?? string.Empty;
            string ySortField = y.ContactTitle ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };

        public static Comparison<Suppliers> ByAddress = delegate (Suppliers x, Suppliers y)
        {
            string xSortField = x.Address ?? string.Empty;
            string ySortField = y.Address ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };

        public static Comparison<Suppliers> ByCity = delegate (Suppliers x, Suppliers y)
        {
            string xSortField = x.City ?? string.Empty;
            string ySortField = y.City ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };

        public static Comparison<Suppliers> ByRegion1 = delegate (Suppliers x, Suppliers y)
        {
            string xSortField = x.Region1 ?? string.Empty;
            string ySortField = y.Region1 ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };

        public static Comparison<Suppliers> ByPostalCode = delegate (Suppliers x, Suppliers y)
        {
            string xSortField = x.PostalCode ?? string.Empty;
            string ySortField = y.PostalCode ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };

        public static Comparison<Suppliers> ByCountry = delegate (Suppliers x, Suppliers y)
        {
            string xSortField = x.Country ?? string.Empty;
            string ySortField = y.Country ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };

        public static Comparison<Suppliers> ByPhone = delegate (Suppliers x, Suppliers y)
        {
            string xSortField = x.Phone ?? string.Empty;
            string ySortField = y.Phone ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };

        public static Comparison<Suppliers> ByFax = delegate (Suppliers x, Suppliers y)
        {
            string xSortField = x.Fax ?? string.Empty;
            string ySortField = y.Fax ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };

        /// <summary>
        /// HomePage can be sorted in memory here, and SortByExpressionAsync reaches this comparer
        /// for the exact expression "HomePage".
        /// </summary>
        public static Comparison<Suppliers> ByHomePage = delegate (Suppliers x, Suppliers y)
        {
            string xSortField = x.HomePage ?? string.Empty;
            string ySortField = y.HomePage ?? string.Empty;
            return xSortField.CompareTo(ySortField);
        };
    }
}
