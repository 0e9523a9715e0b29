// Shared by the grid pages: a jqGrid on one of the page's handlers, and a post, with the page's
// antiforgery token, to another handler that reloads the grid when it succeeds and shows the
// server's refusal when it does not.
function listGrid(grid, options) {
    return $(grid).jqGrid($.extend(true, {
        url: "?handler=GridData", datatype: "json", mtype: "GET", rowNum: 15, viewrecords: true,
        height: "auto", autowidth: true, pager: grid + "Pager"
    }, options));
}

function callHandler(grid, handler, params) {
    var token = { __RequestVerificationToken: $("input[name=__RequestVerificationToken]").val() };
    return $.post("?handler=" + handler, $.extend(token, params), null, "json")
        .done(function () { $(grid).trigger("reloadGrid"); $("#message").text(""); })
        .fail(function (xhr) { $("#message").text(handler + " failed: " + xhr.status + " " + (xhr.statusText || "") + ". The data service refused the change."); });
}
