using NwndEntFwkWaAPI.BusinessObject.Base;

namespace NwndEntFwkWaAPI.BusinessObject
{
    /// <summary>
    /// Represents a Categories Business Object
    /// </summary>
    public class Categories : CategoriesBase
    {

        /// <summary>
        ///	To be used when we call Categories Business Object as a parameter.
        /// </summary>
        /// <returns>Categories Business Object</returns>
        public Categories()
        {
        }

       
    }
}
