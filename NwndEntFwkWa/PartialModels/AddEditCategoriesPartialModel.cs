/*
 * View model for the category add/edit partial: the bound Categories record, the operation to
 * perform and an optional return URL.
 */
using Microsoft.AspNetCore.Mvc;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.Domain;

namespace NwndEntFwkWa.PartialModels
{
    public class AddEditCategoriesPartialModel
    {
        [BindProperty]
        public Categories Categories { get; set; }
        public CrudOperation Operation;
        //for redirecting from parent page if exists
        public string ReturnUrl;
    }
}
