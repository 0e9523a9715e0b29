using System.ComponentModel.DataAnnotations;

namespace NwndEntFwkWaAPI.Models
{
    /// <summary>
    /// Represents the columns of the Products table. The *Hidden strings carry the units that
    /// the Add and Update forms post.
    /// </summary>
    public class ProductsModel
    {
        public int ProductID { get; set; }

        [Required]
        public string ProductName { get; set; }

        public int? SupplierID { get; set; }
        public int? CategoryID { get; set; }
        public string QuantityPerUnit { get; set; }
        public decimal? UnitPrice { get; set; }
        public short? UnitsInStock { get; set; }
        public short? UnitsOnOrder { get; set; }
        public short? ReorderLevel { get; set; }
        public bool Discontinued { get; set; }

        public string UnitsInStockHidden { get; set; }
        public string UnitsOnOrderHidden { get; set; }
        public string ReorderLevelHidden { get; set; }
    }
}
