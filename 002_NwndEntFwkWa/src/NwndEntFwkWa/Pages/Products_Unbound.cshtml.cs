/*
 * Razor page model whose empty GET handler prepares no data for rendering.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using NwndEntFwkWaAPI.Models;

namespace NwndEntFwkWa.Pages
{
    public class Products_UnboundModel : PageModel
    {
        public void OnGet()
        {
        }
    }
}
