/*
 * Concrete Categories API controller; all of its behaviour comes from CategoriesApiControllerBase.
 */
using NwndEntFwkWaWebAPI.ApiControllers.Base;

namespace NwndEntFwkWaWebAPI.ApiControllers
{
    public class CategoriesApiController : CategoriesApiControllerBase
    {
    }
}
