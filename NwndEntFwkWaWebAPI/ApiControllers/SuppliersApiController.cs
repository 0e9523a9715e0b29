/*
 * Concrete Suppliers API controller; all of its behaviour comes from SuppliersApiControllerBase.
 */
using NwndEntFwkWaWebAPI.ApiControllers.Base;

namespace NwndEntFwkWaWebAPI.ApiControllers
{
    public class SuppliersApiController : SuppliersApiControllerBase
    {
    }
}
