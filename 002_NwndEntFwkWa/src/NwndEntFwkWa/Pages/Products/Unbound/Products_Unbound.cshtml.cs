/*
 * Page model that serves GET requests without loading or binding any data.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace NwndEntFwkWa.Pages.Products.Unbound
{
    public class Products_UnboundModel : PageModel
    {

        public void OnGet()
        {

        }
    }
}
