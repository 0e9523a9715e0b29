/*
 * Mirrors the Suppliers entity column for column. The one difference is the Required attribute on
 * CompanyName, so data-annotation validation fails when CompanyName is null, empty or whitespace,
 * while every other string may stay null.
 */
using System.ComponentModel.DataAnnotations;

namespace NwndEntFwkWaAPI.Models
{
    /// <summary>
    /// Represents the columns of the Suppliers table
    /// </summary>
    public class SuppliersModel
    {
        public int SupplierID { get; set; }

        [Required]
        public string CompanyName { get; set; }

        public string ContactName { get; set; }
        public string ContactTitle { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Region1 { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string HomePage { get; set; }
    }
}
