/*
 * EF entity for one Products row. Nullable properties match nullable columns, and SupplierID and
 * CategoryID are the optional foreign keys that NorthwindContext maps with restricted deletes.
 */
namespace NwndEntFwkWaAPI.EF
{
    public class Products
    {
        public int ProductID { get; set; }
        public string ProductName { get; set; }
        public int? SupplierID { get; set; }
        public int? CategoryID { get; set; }
        public string QuantityPerUnit { get; set; }
        public decimal? UnitPrice { get; set; }
        public short? UnitsInStock { get; set; }
        public short? UnitsOnOrder { get; set; }
        public short? ReorderLevel { get; set; }
        public bool Discontinued { get; set; }
    }
}
