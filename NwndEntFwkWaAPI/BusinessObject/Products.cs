using NwndEntFwkWaAPI.BusinessObject.Base;

namespace NwndEntFwkWaAPI.BusinessObject
{
    /// <summary>
    /// Represents a Products Business Object
    /// </summary>
    public class Products : ProductsBase
    {

        /// <summary>
        ///	To be used when we call Products Business Object as a parameter.
        /// </summary>
        /// <returns>Products Business Object</returns>
        public Products()
        {
        }

       
    }
}
