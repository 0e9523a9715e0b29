// Grid edited in its rows: saving an edited row calls the page's Update handler with id and
// serializedData, saving a new row calls Add, Delete calls Remove.
function listInline(grid, options) {
    var $grid = listGrid(grid, $.extend(true, { editurl: "clientArray" }, options));
    function save(rowid) {
        var data = $grid.jqGrid("getRowData", rowid), isNew = $("#" + $.jgrid.jqID(rowid), grid).hasClass("jqgrid-new-row");
        $.each(data, function (name, value) { if (value === "") delete data[name]; });
        callHandler(grid, isNew ? "Add" : "Update", { id: rowid, serializedData: JSON.stringify(data) });
    }
    var rowParams = { keys: true, url: "clientArray", aftersavefunc: save };
    $grid.jqGrid("navGrid", grid + "Pager", { add: false, edit: false, del: false, search: false })
        .jqGrid("inlineNav", grid + "Pager", { add: true, edit: true, save: true, cancel: true, editParams: rowParams, addParams: { addRowParams: rowParams } })
        .jqGrid("navButtonAdd", grid + "Pager", {
            caption: "Delete", buttonicon: "glyphicon-trash",
            onClickButton: function () {
                var id = $grid.jqGrid("getGridParam", "selrow");
                if (id && confirm("Delete row " + id + "?")) callHandler(grid, "Remove", { id: id });
            }
        });
    return $grid;
}
