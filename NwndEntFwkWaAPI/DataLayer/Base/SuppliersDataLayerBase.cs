/*
 * Reads and writes supplier rows through Entity Framework Core: a lookup by ID, counts, full and
 * paged lists with optional substring filters and a chosen sort column, a two-column list for
 * pickers, and insert, update and delete driven by a BusinessObject.Suppliers. Every method is
 * static and opens its own NorthwindContext in a using declaration, so no context, change tracking
 * or pending work is shared between calls. The filtered count and list methods all apply the same
 * predicate. That lets a caller pair GetRecordCountDynamicWhereAsync with
 * SelectSkipAndTakeDynamicWhereAsync to show a total and then page through the same filtered set.
 * Writes copy fields between the two Suppliers types one by one and never copy the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using NwndEntFwkWaAPI.EF;

namespace NwndEntFwkWaAPI.DataLayer.Base
{
    /// <summary>
    /// Has no fields and only static methods, so nothing is kept between calls; each method's
    /// NorthwindContext lives only for that call and is disposed when the method returns.
    /// </summary>
    internal class SuppliersDataLayerBase
    {
        /// <summary>
        /// Empty internal constructor; no method here needs an instance, and code outside this
        /// assembly cannot create one.
        /// </summary>
        internal SuppliersDataLayerBase()
        {

        }

        //********************************************************
        // Business Methods
        //********************************************************
        internal static async Task<Suppliers> SelectByPrimaryKeyAsync(int supplierID)
        {
            using NorthwindContext context = new NorthwindContext();
            // Where on SupplierID followed by FirstOrDefaultAsync makes an unknown ID give a null
            // result instead of an exception, so callers must check for null. The returned entity
            // belongs to a context that is disposed on return, so changing it afterwards saves
            // nothing.
            return await context.Suppliers.Where(s => s.SupplierID == supplierID).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Counts every supplier row with no filter; CountAsync runs the count in the query instead
        /// of loading rows, and an empty table gives 0.
        /// </summary>
        internal static async Task<int> GetRecordCountAsync()
        {
            using NorthwindContext context = new NorthwindContext();
            return await context.Suppliers.CountAsync();
        }

        /// <summary>
        /// Counts the rows that SelectAllDynamicWhereAsync returns for the same arguments, since
        /// both use the same predicate, and serves as the total for the paged
        /// SelectSkipAndTakeDynamicWhereAsync. A null supplierID and each null or empty string
        /// leave that column unfiltered, so passing all of them unset counts every row, the same as
        /// GetRecordCountAsync.
        /// </summary>
        internal static async Task<int> GetRecordCountDynamicWhereAsync(
            int? supplierID, string companyName, string contactName, 
            string contactTitle, string address, string city, 
            string region1, string postalCode, string country, 
            string phone, string fax)
        {
            using NorthwindContext context = new NorthwindContext();
            // The comparison below needs a plain int. Int32.MinValue only fills the variable when
            // supplierID is null, and in that case the ternary never compares against it, so this
            // value cannot change the result.
            int supplierIDValue = Int32.MinValue;
            // When supplierID is 7, for example, supplierIDValue becomes 7 and the first term of
            // the predicate becomes s.SupplierID == 7, an exact match rather than a substring
            // test.
            if (supplierID.HasValue) supplierIDValue = supplierID.Value;
            // Each term is a ternary on a captured argument. An unset argument yields true. A set
            // argument yields an exact ID match or a substring Contains test on its column, and
            // the terms are joined with &&. For example, companyName "Ex" and city "Lon" with all
            // else unset keeps only rows whose CompanyName contains "Ex" and whose City contains
            // "Lon". A whitespace string such as " " is not empty, so it still filters. There is
            // no HomePage term.
            return await context.Suppliers.Where(
                s =>
                    (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                    (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                    (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                    (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                    (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                    (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                    (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                    (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                    (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                    (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                    (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
            ).CountAsync();
        }

        /// <summary>
        /// Returns one page of all suppliers, sorted by the column named in sortByExpression.
        /// startRowIndex is how many sorted rows are skipped and rows is the most returned:
        /// startRowIndex 20 with rows 10 yields the 21st to 30th rows, and a start past the end
        /// yields an empty list. Every branch orders before Skip and Take, since paging an
        /// unordered query leaves the rows on each page up to the database.
        /// </summary>
        internal static async Task<List<Suppliers>> SelectSkipAndTakeAsync(string sortByExpression, int startRowIndex, int rows)
        {
            using NorthwindContext context = new NorthwindContext();
            // Direction comes from an ordinal, case-sensitive search for " desc" with a leading
            // space. "City desc" takes this branch. "City DESC" or "Citydesc" does not; it falls
            // to the ascending switch, matches no case there and is sorted by SupplierID
            // ascending. A null sortByExpression throws NullReferenceException here, before any
            // query runs.
            if (sortByExpression.Contains(" desc"))
            {
                // Cases match the whole string, so only the eleven listed names followed by a
                // single " desc" pick a column; a string such as "City desc, Phone" contains "
                // desc" but matches nothing and goes to default.
                switch (sortByExpression)
                {
                    // Each case builds a fresh query on context.Suppliers, orders it descending on
                    // one column, applies Skip and Take, and runs it with ToListAsync; returning
                    // from inside the case means one query is sent per call.
                    case "CompanyName desc":
                        return await context.Suppliers.OrderByDescending(s => s.CompanyName).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "ContactName desc":
                        return await context.Suppliers.OrderByDescending(s => s.ContactName).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "ContactTitle desc":
                        return await context.Suppliers.OrderByDescending(s => s.ContactTitle).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Address desc":
                        return await context.Suppliers.OrderByDescending(s => s.Address).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "City desc":
                        return await context.Suppliers.OrderByDescending(s => s.City).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Region1 desc":
                        return await context.Suppliers.OrderByDescending(s => s.Region1).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "PostalCode desc":
                        return await context.Suppliers.OrderByDescending(s => s.PostalCode).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Country desc":
                        return await context.Suppliers.OrderByDescending(s => s.Country).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Phone desc":
                        return await context.Suppliers.OrderByDescending(s => s.Phone).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Fax desc":
                        return await context.Suppliers.OrderByDescending(s => s.Fax).Skip(startRowIndex).Take(rows).ToListAsync();
                    // HomePage can be a sort key here even though no filtered method in this class
                    // takes a HomePage argument.
                    case "HomePage desc":
                        return await context.Suppliers.OrderByDescending(s => s.HomePage).Skip(startRowIndex).Take(rows).ToListAsync();
                    // Reached by "SupplierID desc" and by any unrecognised string containing "
                    // desc", so an unknown column name still returns a page, ordered by SupplierID
                    // descending, instead of failing.
                    default:
                        return await context.Suppliers.OrderByDescending(s => s.SupplierID).Skip(startRowIndex).Take(rows).ToListAsync();
                }
            }
            else
            {
                // Strings without " desc" come here, including plain names like "City", the empty
                // string and "City asc"; only an exact column name matches a case.
                switch (sortByExpression)
                {
                    // Ascending twin of the descending cases: same columns, same Skip and Take,
                    // with OrderBy in place of OrderByDescending.
                    case "CompanyName":
                        return await context.Suppliers.OrderBy(s => s.CompanyName).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "ContactName":
                        return await context.Suppliers.OrderBy(s => s.ContactName).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "ContactTitle":
                        return await context.Suppliers.OrderBy(s => s.ContactTitle).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Address":
                        return await context.Suppliers.OrderBy(s => s.Address).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "City":
                        return await context.Suppliers.OrderBy(s => s.City).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Region1":
                        return await context.Suppliers.OrderBy(s => s.Region1).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "PostalCode":
                        return await context.Suppliers.OrderBy(s => s.PostalCode).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Country":
                        return await context.Suppliers.OrderBy(s => s.Country).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Phone":
                        return await context.Suppliers.OrderBy(s => s.Phone).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Fax":
                        return await context.Suppliers.OrderBy(s => s.Fax).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "HomePage":
                        return await context.Suppliers.OrderBy(s => s.HomePage).Skip(startRowIndex).Take(rows).ToListAsync();
                    // "SupplierID", the empty string, "City asc" and every other unmatched name
                    // sort by SupplierID ascending, which makes this the default page order.
                    default:
                        return await context.Suppliers.OrderBy(s => s.SupplierID).Skip(startRowIndex).Take(rows).ToListAsync();
                }
            }
        }

        /// <summary>
        /// Combines the filter of GetRecordCountDynamicWhereAsync with the sort and paging of
        /// SelectSkipAndTakeAsync. The predicate is written out in full in each of the 24 branches.
        /// A change to the filter rules must be made in all of them and in the count and select-all
        /// methods, or totals and pages will disagree.
        /// </summary>
        internal static async Task<List<Suppliers>> SelectSkipAndTakeDynamicWhereAsync(int? supplierID, 
            string companyName, string contactName, string contactTitle, string address, 
            string city, string region1, string postalCode, string country, string phone, 
            string fax, string sortByExpression, int startRowIndex, int rows)
        {
            using NorthwindContext context = new NorthwindContext();
            // Same sentinel as in the count method; the value is only read when supplierID has a
            // value, and then it equals that value.
            int supplierIDValue = Int32.MinValue;
            if (supplierID.HasValue) supplierIDValue = supplierID.Value;
            // Direction is chosen by the same " desc" test as SelectSkipAndTakeAsync, with the
            // same fallbacks, and a null sortByExpression throws here as well.
            if (sortByExpression.Contains(" desc"))
            {
                // Twelve branches, one per sortable column plus the default; they differ only in
                // the key given to OrderByDescending.
                switch (sortByExpression)
                {
                    case "CompanyName desc":
                        // Where runs before Skip and Take, so paging counts only matching rows:
                        // with 45 matches, startRowIndex 40 and rows 10, the page holds the last 5
                        // matches. Paging first and filtering afterwards would page over all
                        // suppliers and then drop rows from the page, giving short or empty pages.
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderByDescending(s => s.CompanyName).Skip(startRowIndex).Take(rows).ToListAsync();
                    // Filtering and sorting are independent, so a call may filter on contactName
                    // while sorting on CompanyName, or filter and sort on the same column as here.
                    case "ContactName desc":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderByDescending(s => s.ContactName).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "ContactTitle desc":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderByDescending(s => s.ContactTitle).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Address desc":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderByDescending(s => s.Address).Skip(startRowIndex).Take(rows).ToListAsync();
                    // With city "Lon" and sortByExpression "City desc", only rows whose City
                    // contains "Lon" are kept, and they come back in reverse City order.
                    case "City desc":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderByDescending(s => s.City).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Region1 desc":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderByDescending(s => s.Region1).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "PostalCode desc":
                        // The postalCode filter is a substring test, so "12" keeps both "12209"
                        // and "51200", and the rows left are then ordered by PostalCode
                        // descending.
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderByDescending(s => s.PostalCode).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Country desc":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderByDescending(s => s.Country).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Phone desc":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderByDescending(s => s.Phone).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Fax desc":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderByDescending(s => s.Fax).Skip(startRowIndex).Take(rows).ToListAsync();
                    // Rows can be ordered by HomePage here, but no argument narrows them by
                    // HomePage.
                    case "HomePage desc":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderByDescending(s => s.HomePage).Skip(startRowIndex).Take(rows).ToListAsync();
                    // Same fallback as the descending default in SelectSkipAndTakeAsync, applied
                    // after the filter, so a misspelt column name still gives filtered rows in
                    // descending SupplierID order.
                    default: // supplierID
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderByDescending(s => s.SupplierID).Skip(startRowIndex).Take(rows).ToListAsync();
                }
            }
            else
            {
                // Ascending counterpart, taken for any sortByExpression that lacks " desc",
                // including null-free empty strings.
                switch (sortByExpression)
                {
                    case "CompanyName":
                        // With every filter argument unset, the predicate is true for each row, so
                        // this branch behaves like SelectSkipAndTakeAsync called with
                        // "CompanyName".
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderBy(s => s.CompanyName).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "ContactName":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderBy(s => s.ContactName).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "ContactTitle":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderBy(s => s.ContactTitle).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Address":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderBy(s => s.Address).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "City":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderBy(s => s.City).Skip(startRowIndex).Take(rows).ToListAsync();
                    // Region1 is both the sort key here and, through region1, one of the substring
                    // filters.
                    case "Region1":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderBy(s => s.Region1).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "PostalCode":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderBy(s => s.PostalCode).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Country":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderBy(s => s.Country).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Phone":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderBy(s => s.Phone).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "Fax":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderBy(s => s.Fax).Skip(startRowIndex).Take(rows).ToListAsync();
                    case "HomePage":
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderBy(s => s.HomePage).Skip(startRowIndex).Take(rows).ToListAsync();
                    // The default ascending order is by SupplierID, as in SelectSkipAndTakeAsync,
                    // so moving between the filtered and unfiltered paging methods keeps the same
                    // default sort.
                    default: // supplierID
                        return await context.Suppliers.Where(
                            s =>
                            (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                            (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                            (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                            (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                            (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                            (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                            (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                            (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                            (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                            (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                            (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
                        ).OrderBy(s => s.SupplierID).Skip(startRowIndex).Take(rows).ToListAsync();
                }
            }
        }

        /// <summary>
        /// Loads every supplier row into a list with no ordering applied, so the order is whatever
        /// the query returns; an empty table yields an empty list, not null.
        /// </summary>
        internal static async Task<List<Suppliers>> SelectAllAsync()
        {
            using NorthwindContext context = new NorthwindContext();
            return await context.Suppliers.ToListAsync();
        }

        /// <summary>
        /// Unpaged, unsorted form of the filtered query. For the same arguments its list length
        /// equals the number GetRecordCountDynamicWhereAsync returns, as long as the table does not
        /// change between the two calls.
        /// </summary>
        internal static async Task<List<Suppliers>> SelectAllDynamicWhereAsync(
            int? supplierID, string companyName, string contactName,
            string contactTitle, string address, string city,
            string region1, string postalCode, string country,
            string phone, string fax)
        {
            using NorthwindContext context = new NorthwindContext();
            int supplierIDValue = Int32.MinValue;
            if (supplierID.HasValue) supplierIDValue = supplierID.Value;
            // Unset terms evaluate to true, so passing only phone "555" returns each supplier
            // whose Phone contains "555", in no guaranteed order.
            return await context.Suppliers.Where(
                s =>
                    (supplierID != null ? s.SupplierID == supplierIDValue : true) &&
                    (!String.IsNullOrEmpty(companyName) ? (s.CompanyName.Contains(companyName)) : true) &&
                    (!String.IsNullOrEmpty(contactName) ? (s.ContactName.Contains(contactName)) : true) &&
                    (!String.IsNullOrEmpty(contactTitle) ? (s.ContactTitle.Contains(contactTitle)) : true) &&
                    (!String.IsNullOrEmpty(address) ? (s.Address.Contains(address)) : true) &&
                    (!String.IsNullOrEmpty(city) ? (s.City.Contains(city)) : true) &&
                    (!String.IsNullOrEmpty(region1) ? (s.Region1.Contains(region1)) : true) &&
                    (!String.IsNullOrEmpty(postalCode) ? (s.PostalCode.Contains(postalCode)) : true) &&
                    (!String.IsNullOrEmpty(country) ? (s.Country.Contains(country)) : true) &&
                    (!String.IsNullOrEmpty(phone) ? (s.Phone.Contains(phone)) : true) &&
                    (!String.IsNullOrEmpty(fax) ? (s.Fax.Contains(fax)) : true)
            ).ToListAsync();
        }

        /// <summary>
        /// Builds a light list for pickers: the projection reads only SupplierID and CompanyName
        /// and wraps them in new Suppliers objects whose other properties are left unset by this
        /// code, so callers should read only those two values.
        /// </summary>
        internal static async Task<List<Suppliers>> SelectSuppliersDropDownListDataAsync()
        {
            using NorthwindContext context = new NorthwindContext();
            // No ordering is applied to the projection, so any sorting a drop-down needs has to
            // happen in the caller.
            return await context.Suppliers.Select(
                s => new Suppliers
                {
                    SupplierID = s.SupplierID,
                    CompanyName = s.CompanyName,
                }
            ).ToListAsync();
        }

        /// <summary>
        /// Copies the eleven editable fields from the business object onto a new EF entity, saves
        /// it and returns the new row's SupplierID. objSuppliers.SupplierID is never read, so the
        /// caller cannot choose the key. A null objSuppliers throws NullReferenceException on the
        /// first copy, before anything is added.
        /// </summary>
        internal static async Task<int> InsertAsync(BusinessObject.Suppliers objSuppliers)
        {
            using NorthwindContext context = new NorthwindContext();
            Suppliers efSuppliers = new Suppliers();
            // Values are copied as they stand, nulls included; nothing here validates, trims or
            // defaults a field.
            efSuppliers.CompanyName = objSuppliers.CompanyName;
            efSuppliers.ContactName = objSuppliers.ContactName;
            efSuppliers.ContactTitle = objSuppliers.ContactTitle;
            efSuppliers.Address = objSuppliers.Address;
            efSuppliers.City = objSuppliers.City;
            efSuppliers.Region1 = objSuppliers.Region1;
            efSuppliers.PostalCode = objSuppliers.PostalCode;
            efSuppliers.Country = objSuppliers.Country;
            efSuppliers.Phone = objSuppliers.Phone;
            efSuppliers.Fax = objSuppliers.Fax;
            efSuppliers.HomePage = objSuppliers.HomePage;
            // Add only marks the entity as Added in this context; nothing reaches the database
            // until SaveChangesAsync below.
            context.Suppliers.Add(efSuppliers);
            // Sends the insert; a database error surfaces as an exception from this await, and
            // then no ID is returned.
            await context.SaveChangesAsync();
            // Read only after the save: if the key is generated by the store, SaveChangesAsync
            // writes it back onto efSuppliers, and reading it earlier would not give the new row's
            // ID.
            return efSuppliers.SupplierID;
        }

        /// <summary>
        /// Finds the stored row by objSuppliers.SupplierID, overwrites its eleven editable fields
        /// and saves. The caller must send every field, because a null in objSuppliers becomes a
        /// null in the row. The key is only used to find the row and is never changed.
        /// </summary>
        internal static async Task UpdateAsync(BusinessObject.Suppliers objSuppliers)
        {
            using NorthwindContext context = new NorthwindContext();
            // Loading through this context makes the entity tracked, so the plain assignments
            // below are picked up as changes without any call to Update.
            Suppliers efSuppliers = await context.Suppliers.Where(
                s => s.SupplierID == objSuppliers.SupplierID).FirstOrDefaultAsync();
            // An ID with no matching row makes the method return normally with nothing written, so
            // a caller cannot tell from the result whether a row was updated.
            if (efSuppliers != null)
            {
                efSuppliers.CompanyName = objSuppliers.CompanyName;
                efSuppliers.ContactName = objSuppliers.ContactName;
                efSuppliers.ContactTitle = objSuppliers.ContactTitle;
                efSuppliers.Address = objSuppliers.Address;
                efSuppliers.City = objSuppliers.City;
                efSuppliers.Region1 = objSuppliers.Region1;
                efSuppliers.PostalCode = objSuppliers.PostalCode;
                efSuppliers.Country = objSuppliers.Country;
                efSuppliers.Phone = objSuppliers.Phone;
                efSuppliers.Fax = objSuppliers.Fax;
                efSuppliers.HomePage = objSuppliers.HomePage;
                // Change tracking compares the assigned values with those loaded, so only columns
                // that actually changed are written; if all eleven are equal, there is nothing to
                // send.
                await context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Removes the supplier with this ID if one exists. It loads the row and then removes it,
        /// which takes two round trips; an ID with no row is ignored without an error.
        /// </summary>
        internal static async Task DeleteAsync(int supplierID)
        {
            using NorthwindContext context = new NorthwindContext();
            // Remove works on a tracked entity, so the row is first loaded through the same
            // context that will delete it.
            Suppliers efSuppliers = await context.Suppliers.Where(
                s => s.SupplierID == supplierID).FirstOrDefaultAsync();
            if (efSuppliers != null)
            {
                // Remove only marks the entity Deleted; the delete is sent by SaveChangesAsync,
                // and if the database refuses it, for example because other rows still refer to
                // this supplier, the error surfaces as an exception from that await.
                context.Suppliers.Remove(efSuppliers);
                await context.SaveChangesAsync();
            }
        }

    }
}
