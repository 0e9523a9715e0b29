/*
 * EF entity for a Categories row, keyed by CategoryID in NorthwindContext.
 */
namespace NwndEntFwkWaAPI.EF
{
    public class Categories
    {
        public int CategoryID { get; set; }
        public string CategoryName { get; set; }
        public string Description { get; set; }
    }
}
