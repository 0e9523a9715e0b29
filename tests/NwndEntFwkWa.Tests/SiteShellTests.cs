/*
 * Checks the site shell: the landing page must link every list, add and unbound page found in the
 * site's Pages folder. The Products_Unbound form must redirect back to itself on a valid post and
 * show the required-field message when the name is empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace NwndEntFwkWa.Tests
{
    /// <summary>
    /// The landing page and the Products_Unbound form.
    /// </summary>
    [Collection("Nwnd")]
    public class SiteShellTests
    {
        readonly NwndFixture f;

        public SiteShellTests(NwndFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public async Task LandingPageLinksEveryListAddAndUnboundPage()
        {
            string page = await f.Site.GetStringAsync("/");
            // Only page files named with an underscore are counted; those starting with "_" and
            // the _Update and _Details pages are left out, and every other one needs an href on
            // the landing page.
            IEnumerable<string> pages = Directory.GetFiles(Path.Combine(SiteFolder(), "Pages"), "*_*.cshtml")
                .Select(Path.GetFileNameWithoutExtension)
                .Where(name => !name.StartsWith("_") && !name.EndsWith("_Update") && !name.EndsWith("_Details"));

            Assert.NotEmpty(pages);
            Assert.All(pages, name => Assert.Contains("href=\"/" + name + "\"", page));
        }

        [Fact]
        public async Task UnboundPostWithANameReloadsThePage()
        {
            // A post with a product name is valid even though the ID and SupplierID fields are
            // empty.
            HttpResponseMessage response = await f.PostFormAsync("/Products_Unbound", "Submit", new Dictionary<string, string>
            {
                ["txtProductID"] = "", ["Products.ProductName"] = "Chai", ["Products.SupplierID"] = "", ["Products.Discontinued"] = "true", ["ReturnUrl"] = "/Index"
            });

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            Assert.Equal("/Products_Unbound", response.Headers.Location.OriginalString);
        }

        [Fact]
        public async Task UnboundPostWithAnEmptyNameShowsTheRequiredMessage()
        {
            HttpResponseMessage response = await f.PostFormAsync("/Products_Unbound", "Submit", new Dictionary<string, string>
            {
                ["Products.ProductName"] = "", ["ReturnUrl"] = "/Index"
            });

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("The ProductName field is required.", await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Climbs from the working directory until a folder holds NwndEntFwkWa.sln, then returns
        /// that folder's NwndEntFwkWa project folder; at the file-system root Parent is null and
        /// the loop throws, so the tests must run beneath the solution.
        /// </summary>
        internal static string SiteFolder()
        {
            DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory());
            while (!File.Exists(Path.Combine(dir.FullName, "NwndEntFwkWa.sln"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "NwndEntFwkWa");
        }
    }
}
