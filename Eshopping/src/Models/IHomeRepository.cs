/*
 * Declares storefront queries: an item listing, name- and text-based lists, single-item lookup,
 * and categories.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Eshopping.Models
{
    public interface IHomeRepository
    {
        List<Item> Index();
        List<Item> New(string name);   
        List<Item> Search(string Search);   
        Item Details(int id);
        List<Category> Get();
    }
}
