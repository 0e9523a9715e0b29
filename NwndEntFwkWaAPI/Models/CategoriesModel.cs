using System.ComponentModel.DataAnnotations;

namespace NwndEntFwkWaAPI.Models
{
    /// <summary>
    /// Represents the columns of the Categories table
    /// </summary>
    public class CategoriesModel
    {
        public int CategoryID { get; set; }

        [Required]
        public string CategoryName { get; set; }

        public string Description { get; set; }
    }
}
