/*
 * Page model for the index page; it has no handlers or state.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace NwndEntFwkWa.Pages
{
    public class Index : PageModel
    {
    }
}
