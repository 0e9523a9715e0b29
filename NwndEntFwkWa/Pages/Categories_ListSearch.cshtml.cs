using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NwndEntFwkWa.Pages
{
    /// <summary>
    /// Serves the jqGrid category search page. The grid calls the handler below with its paging,
    /// sorting and filter parameters.
    /// </summary>
    public class Categories_ListSearchModel : PageModel
    {
        public void OnGet()
        {
        }

        // This property (OnGetGridDataWithFiltersAsync) will contain the search routine.
        // All relevant filters from the search area will arrive as action parameters
        // here for you to use to populate the grid view area.
        public async Task<IActionResult> OnGetGridDataWithFiltersAsync(string _search,
            string nd, int rows, int _page, string sidx, string sord, string filters = "")
        {

            // Get filters
            int? categoryID = null;
            string categoryName = "";

            if (!string.IsNullOrEmpty(filters))
            {
                // filters must be JSON with a "rules" array whose items carry "field" and "data".
                // Newtonsoft returns JObjects, so dynamic indexing works.
                var jsonResult = JsonConvert.DeserializeObject<Dictionary<string, object>>(filters);
                foreach (dynamic rule in (dynamic)jsonResult["rules"])
                {
                    // Field names match case-insensitively. If a field repeats, the last rule
                    // wins.
                    if (rule["field"].Value.ToLower() == "categoryid")
                    {   
                        // Non-numeric data gives 0, which no key holds, so no row matches. -1 is
                        // treated below as no ID filter.
                        categoryID = int.TryParse(Convert.ToString(rule["data"].Value), out int parsedID) ? parsedID : 0;
                    }
                    if (rule["field"].Value.ToLower() == "categoryname")
                    {
                        categoryName = rule["data"].Value;
                    }
                }
                // CategoryID is a numeric type, no quotes needed in query
                if (categoryID != null && categoryID == -1)
                    categoryID = null;
            }

            // Set up the paging info
            int startRowIndex = (_page * rows) - rows;

            // First get the total record count that satisfies the filter criteria

            // A null categoryID concatenates as an empty string, so the API receives an empty
            // categoryID value.
            string responseBody = await Functions.HttpClientGetAsync("CategoriesApi/GetRecordCountDynamicWhere/?categoryID=" +
                categoryID + "&categoryName=" + Uri.EscapeDataString(categoryName ?? ""));

            // use System.Text.Json library to de-serialize the return payload
            int totalRecords = System.Text.Json.JsonSerializer.Deserialize<Int32>(responseBody);

            // Get the actual category collection data
            List<Categories> objCategoriesCol = null;

            // Paging example: _page 3 with rows 10 gives startRowIndex 20. The sort expression,
            // such as "CategoryName asc", is escaped because of its space.
            string responseBody2 = await Functions.HttpClientGetAsync("CategoriesApi/SelectSkipAndTakeDynamicWhere/?categoryID=" +
                categoryID + "&categoryName=" + Uri.EscapeDataString(categoryName ?? "") +
                "&rows=" + rows +
                "&startRowIndex=" + startRowIndex +
                "&sortByExpression=" + Uri.EscapeDataString(sidx + " " + sord));

            // use System.Text.Json library to de-serialize the return payload
            if (!string.IsNullOrEmpty(responseBody2))
                objCategoriesCol = System.Text.Json.JsonSerializer.Deserialize<List<Categories>>(responseBody2);

            // Calculate the total pages for this query
            int totalPages = (int)Math.Ceiling((float)totalRecords / (float)rows);

            if (objCategoriesCol == null)
                return new JsonResult(new { total = 0, page = 0, records = 0, rows = (object)null });
            else
            {
                // This is the part that will satisfy the jqGrid when it comes looking
                // for its data. It looks for the following structure, which is an array
                // of objections with a row parameter that contains an array of cell values:
                //   jsonData = {"total": 3, "page": "1", "records": 23, "rows":[
                //     {"id":"13284","cell":["13284","0000013284","Botanist","Body Systems"]},
                //     {"id":"13287","cell":["13287","0000013287","Cartographer","Knowledge and Logic"]},
                //     {"id":"13288","cell":["13288","0000013288","Chaplain","Communications"]}]}
                var jsonData = new
                {
                    total = totalPages,
                    page = _page,
                    records = totalRecords,
                    rows = (from objCategories in objCategoriesCol
                            select new
                            {
                                // First define the ID field (needed for jqGrid)
                                id = objCategories.CategoryID,
                                // Now the cell values to be set
                                cell = new string[]
                                {
                                    objCategories.CategoryID.ToString(),
                                    objCategories.CategoryName,
                                    objCategories.Description
                                }
                            }).ToArray()
                };

                // totalPages rounds up: 23 records at 10 rows gives 3 pages. The anonymous object
                // serializes to the total/page/records/rows shape that jqGrid reads.
                return new JsonResult(jsonData);
            }
        }
    }
}
