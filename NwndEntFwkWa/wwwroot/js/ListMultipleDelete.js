// Grid with a check box per row; the Delete button sends the checked ids to RemoveMultiple.
function listMultipleDelete(grid, options) {
    var $grid = listGrid(grid, $.extend(true, { multiselect: true }, options));
    $grid.jqGrid("navGrid", grid + "Pager", { add: false, edit: false, del: false, search: false })
        .jqGrid("navButtonAdd", grid + "Pager", {
            caption: "Delete checked", buttonicon: "glyphicon-trash",
            onClickButton: function () {
                var ids = $grid.jqGrid("getGridParam", "selarrrow");
                if (ids.length && confirm("Delete " + ids.length + " rows?")) callHandler(grid, "RemoveMultiple", { ids: ids.join(",") });
            }
        });
    return $grid;
}
