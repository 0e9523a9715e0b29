/*
 * Page model for the index page, holding one string taken from the query string key "redirect",
 * with a default product-list path when the key is absent.
 */
using Kendo.DynamicLinqCore;
using Microsoft.AspNetCore.Http.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using NwndEntFwkWaDL.BusinessObject;
using NwndEntFwkWaDL.Data;
using NwndEntFwkWaDL.DataLayer;
using NwndEntFwkWaDL.Models;
using NwndEntFwkWaDL.Partials.Model;
using static NwndEntFwkWaDL.Data.Enums;

namespace NwndEntFwkWa.Pages
{
	public class IndexModel : PageModel
	{

		#region Member Variables/Fields

		/// <summary>
		/// Without a "redirect" query value, the initializer's default path stays in place.
		/// </summary>
		[FromQuery(Name = "redirect")]
		public string redirect { get; set; } = "Products/Products_ListCrud";

		#endregion

	}
}
