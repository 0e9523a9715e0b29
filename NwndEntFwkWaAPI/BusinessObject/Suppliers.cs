using NwndEntFwkWaAPI.BusinessObject.Base;

namespace NwndEntFwkWaAPI.BusinessObject
{
    /// <summary>
    /// Represents a Suppliers Business Object
    /// </summary>
    public class Suppliers : SuppliersBase
    {

        /// <summary>
        ///	To be used when we call Suppliers Business Object as a parameter.
        /// </summary>
        /// <returns>Suppliers Business Object</returns>
        public Suppliers()
        {
        }

       
    }
}
