/*
 * Shared helpers for the web app: pager arithmetic for grids, fixed grid and API settings, and
 * thin HttpClient wrappers. The wrappers resolve relative API paths against one base address and
 * throw on any non-success status. The per-entity AddOrEditAsync methods post through
 * HttpClientPostAsync.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace NwndEntFwkWa
{
    public sealed class Functions
    {
        Functions()
        {

        }

        /// <summary>
        /// Keeps only ASCII letters, digits, spaces and hyphens, so "Café-Bar!" becomes "Caf-Bar";
        /// the final hyphen in the class is literal, not a range.
        /// </summary>
        private static string RemoveSpecialChars(string text)
        {
            Regex r = new Regex("[^a-zA-Z0-9 -]");
            return r.Replace(text, "");
        }

        /// <summary>
        /// Returns the first page of the block of numberOfPagesToShow links that holds currentPage,
        /// which must be positive. With 10 per block, page 7 gives 1, page 20 gives 11 because
        /// exact multiples stay in the earlier block, and page 23 gives 21.
        /// </summary>
        public static int GetPagerStartPage(int currentPage, int numberOfPagesToShow)
        {
            int startPage = 1;
            if (currentPage <= numberOfPagesToShow)
                startPage = 1;
            else if (currentPage > numberOfPagesToShow && currentPage % numberOfPagesToShow == 0)
                startPage = ((currentPage / numberOfPagesToShow) - 1) * numberOfPagesToShow + 1;
            else if (currentPage > numberOfPagesToShow)
                startPage = (currentPage / numberOfPagesToShow) * numberOfPagesToShow + 1;
            return startPage;
        }

        /// <summary>
        /// Caps the block end at totalPages: start 21, 10 per block and 25 pages gives 25 instead
        /// of 30.
        /// </summary>
        public static int GetPagerEndPage(int startPage, int numberOfPagesToShow, int totalPages)
        {
            int endPage = startPage + (numberOfPagesToShow - 1);
            if (endPage >= totalPages)
                return totalPages;
            else
                return startPage + (numberOfPagesToShow - 1);
        }

        /// <summary>
        /// Each HTTP helper here sets this as BaseAddress, so the relative paths they receive
        /// resolve against it.
        /// </summary>
        public static string GetWebApiBaseAddress()
        {
            return "https://localhost:44380/";
        }

        public static int GetGridNumberOfRows()
        {
            return 15;
        }

        public static int GetGridNumberOfPagesToShow()
        {
            return 10;
        }

        /// <summary>
        /// Creates and disposes a new HttpClient on each call; a non-success status throws before
        /// the body is read as a string.
        /// </summary>
        public static async Task<string> HttpClientGetAsync(string webApiUrl)
        {
            string responseBody;
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(GetWebApiBaseAddress());
                HttpResponseMessage response = await client.GetAsync(webApiUrl);
                if (!response.IsSuccessStatusCode)
                    throw new Exception("Error Status Code: " + response.StatusCode + " Error Reason: " + response.ReasonPhrase + " Error Message: " + response.RequestMessage.ToString());
                responseBody = response.Content.ReadAsStringAsync().Result;
            }
            return responseBody;
        }

        /// <summary>
        /// Posts the serialized model as UTF-8 application/json and throws on a non-success status,
        /// so any returned response has a success status.
        /// </summary>
        public static async Task<HttpResponseMessage> HttpClientPostAsync(string webApiUrl, string serializedModel)
        {
            HttpResponseMessage response;
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(GetWebApiBaseAddress());
                response = await client.PostAsync(webApiUrl, new StringContent(serializedModel, Encoding.UTF8, "application/json"));
                if (!response.IsSuccessStatusCode)
                    throw new Exception("Error Status Code: " + response.StatusCode + " Error Reason: " + response.ReasonPhrase + " Error Message: " + response.RequestMessage.ToString());
            }
            return response;
        }

        /// <summary>
        /// Sends a DELETE to the relative path with the same non-success exception as the other
        /// helpers.
        /// </summary>
        public static async Task<HttpResponseMessage> HttpClientDeleteAsync(string webApiUrl)
        {
            HttpResponseMessage response;
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(GetWebApiBaseAddress());
                response = await client.DeleteAsync(webApiUrl);
                if (!response.IsSuccessStatusCode)
                    throw new Exception("Error Status Code: " + response.StatusCode + " Error Reason: " + response.ReasonPhrase + " Error Message: " + response.RequestMessage.ToString());
            }
            return response;
        }
    }
}
