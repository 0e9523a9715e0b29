/*
 * Concrete Products API controller; all of its behaviour comes from ProductsApiControllerBase.
 */
using NwndEntFwkWaWebAPI.ApiControllers.Base;

namespace NwndEntFwkWaWebAPI.ApiControllers
{
    public class ProductsApiController : ProductsApiControllerBase
    {
    }
}
