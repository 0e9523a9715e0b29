// Grid whose Add and Edit open the page's form (#crudForm, inputs named Table.Field); Save sends
// the form as JSON in serializedData to the page's Add or Update handler, Delete calls Remove.
function listCrud(grid, options) {
    var $grid = listGrid(grid, options), $form = $("#crudForm"), handler;
    function open(rowid) {
        var row = rowid ? $grid.jqGrid("getRowData", rowid) : {};
        $form.find(":input[name]").each(function () { $(this).val(row[this.name.split(".").pop()] || ""); });
        handler = rowid ? "Update" : "Add";
        $form.find(".crud-title").text(handler);
        $form.show();
    }
    function selected() { return $grid.jqGrid("getGridParam", "selrow"); }
    $grid.jqGrid("navGrid", grid + "Pager", { add: false, edit: false, del: false, search: false })
        .jqGrid("navButtonAdd", grid + "Pager", { caption: "Add", buttonicon: "glyphicon-plus", onClickButton: function () { open(null); } })
        .jqGrid("navButtonAdd", grid + "Pager", { caption: "Edit", buttonicon: "glyphicon-pencil", onClickButton: function () { if (selected()) open(selected()); } })
        .jqGrid("navButtonAdd", grid + "Pager", {
            caption: "Delete", buttonicon: "glyphicon-trash",
            onClickButton: function () { if (selected() && confirm("Delete row " + selected() + "?")) callHandler(grid, "Remove", { id: selected() }); }
        });
    $form.find(".crud-save").click(function () {
        var data = {};
        $form.find(":input[name]").each(function () { if (this.value !== "") data[this.name.split(".").pop()] = this.value; });
        callHandler(grid, handler, { serializedData: JSON.stringify(data) }).done(function () { $form.hide(); });
    });
    $form.find(".crud-cancel").click(function () { $form.hide(); });
    return $grid;
}
