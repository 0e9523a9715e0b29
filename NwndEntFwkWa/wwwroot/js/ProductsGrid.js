// The products grids of the By*, master/detail and sub-grid pages: the columns their handlers
// write, and the one-rule filter that picks one supplier's or category's products.
function productsGrid(grid, options) {
    return listGrid(grid, $.extend({
        colNames: ["ProductID", "ProductName", "SupplierID", "CategoryID", "QuantityPerUnit", "UnitPrice", "UnitsInStock", "UnitsOnOrder", "ReorderLevel", "Discontinued"],
        colModel: [{ name: "ProductID", width: 80 }, { name: "ProductName" }, { name: "SupplierID", width: 80 }, { name: "CategoryID", width: 80 }, { name: "QuantityPerUnit" },
            { name: "UnitPrice", align: "right" }, { name: "UnitsInStock", align: "right" }, { name: "UnitsOnOrder", align: "right" }, { name: "ReorderLevel", align: "right" }, { name: "Discontinued" }],
        sortname: "ProductID"
    }, options));
}

function productsFilter(field, value) {
    return { filters: JSON.stringify({ groupOp: "AND", rules: [{ field: field, op: "eq", data: value }] }) };
}
