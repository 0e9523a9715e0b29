/*
 * Renders the home Index page by setting its layout, calling ErrStng.GetErrStng(), and then
 * awaiting HomeErrSvcCls.Process_Error_ReturnAlternateView for the "Index" section. That call gets
 * two callbacks: one writes a view-type string to the page, and the other does nothing. A run of
 * spaces follows once the call completes.
 */
#pragma warning disable 1591

namespace AspNetCore
{
    using AppDmnCynelix.Models.Mdele.NwndsMdeles;
    using AppDmnCynelix.Models.Mdele.PrjctMdeles;
    using AppDmnCynelix.MyAppServices;
    using AppDmnCynelix.MyAppServices.MyCtxtSvcs;
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Localization;
    using Microsoft.AspNetCore.Mvc.ModelBinding;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    
    #line 1 "/Views/_ViewImports.cshtml"
    using Microsoft.AspNetCore.Identity;
    
    #line default
    #line hidden
    
    #line 2 "/Views/_ViewImports.cshtml"
    using NwndEntFwkWa.Views;
    
    #line default
    #line hidden
    
    #line 3 "/Views/_ViewImports.cshtml"
    using AppDmnCynelix.Models;
    
    #line default
    #line hidden
    
    #line 2 "/Views/Home/Index.cshtml"
    using NwndEntFwkWa.Views.Login;
    
    #line default
    #line hidden
    /// <summary>
    /// Each attribute pairs a view file with the SHA1 checksum of its content.
    /// </summary>
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"ee740ab6fcb293e2f55402f376c7cefb5ab9e7be", @"/Views/Home/Index.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"d7b9d0d0ac5f16d45f8f40337f4a43a108253d17", @"/Views/_ViewImports.cshtml")]
    public class Views_Home_Index : Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Warning 1998 is disabled around this method because the second callback is an async
        /// lambda with no await.
        /// </summary>
        public override async System.Threading.Tasks.Task ExecuteAsync()
        {
            // This local helper only wraps the layout assignment, and it is awaited before any
            // page output.
            async System.Threading.Tasks.Task __RazorDirectiveTokenHelpers__() {
                ((System.Action)(() => {
WriteLiteral(" ");
#nullable restore
#line 1 "/Views/_ViewImports.cshtml"
                  
    // Sets the named layout view that wraps this page's output.
    Layout = "_ViewKndLyoutPartial";

#line default
#line hidden
#nullable disable
                    }
                ))();
            }
            await __RazorDirectiveTokenHelpers__();
#nullable restore
#line 4 "/Views/Home/Index.cshtml"
// The return value of this call is discarded.
ErrStng.GetErrStng();

var Process_Error_Return = await HomeErrSvcCls.Process_Error_ReturnAlternateView(
	sMethodNameOpt: "",
    sControllerSctn: "Index",
	sViewTypeErr: "",
	(sViewTypeResult) =>
	{
#line default
#line hidden
#nullable disable
#nullable restore
#line 1 "/Views/Home/Index.cshtml"
// WriteLiteral writes the string without HTML encoding, so any markup in it is emitted as-is.
WriteLiteral(sViewTypeResult);

#line default
#line hidden
#nullable disable
#nullable restore
#line 26 "/Views/Home/Index.cshtml"
				  ;
	},
	async (HomeErrSvcCls HomeErrSvcClsParam) =>
	{
	}
);

#line default
#line hidden
#nullable disable
            // This whitespace is written only after the awaited service call returns.
            WriteLiteral("                       ");
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
