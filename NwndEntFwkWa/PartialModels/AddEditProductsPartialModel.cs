/*
 * View model for the product add/edit partial: the bound product, the operation, a return URL, and
 * supplier and category lists that fill its foreign-key dropdowns.
 */
using Microsoft.AspNetCore.Mvc;
using NwndEntFwkWaAPI.BusinessObject;
using NwndEntFwkWaAPI.Domain;
using System.Collections.Generic;

namespace NwndEntFwkWa.PartialModels
{
    public class AddEditProductsPartialModel
    {
        [BindProperty]
        public Products Products { get; set; }
        public CrudOperation Operation;
        //for redirecting from parent page if exists
        public string ReturnUrl;
        //FK dropdownlist view models
        [BindProperty]
        public List<Suppliers> SuppliersDropDownListData { get; set; }
        [BindProperty]
        public List<Categories> CategoriesDropDownListData { get; set; }
    }
}
