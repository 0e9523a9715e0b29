/*
 * View model for the supplier add/edit partial: the bound Suppliers record, the operation to
 * perform and an optional return URL.
 */
using Microsoft.AspNetCore.Mvc;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.Domain;

namespace NwndEntFwkWa.PartialModels
{
    public class AddEditSuppliersPartialModel
    {
        [BindProperty]
        public Suppliers Suppliers { get; set; }
        public CrudOperation Operation;
        //for redirecting from parent page if exists
        public string ReturnUrl;
    }
}
