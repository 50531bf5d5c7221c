using System;
using HTTP;

namespace GoogleDocs
{
    /// <summary>
    /// Asks the spreadsheet service for a sheet's data as one JSON document shaped like StaticData.
    /// </summary>
    public class GSLoader
    {
        /// <summary>
        /// The service address; {0} is the sheet id. Loopback by default, the start may point it
        /// elsewhere on this machine.
        /// </summary>
        public static string UrlFormat = "http://127.0.0.1:8085/sheets/{0}";

        readonly HTTPLoader _loader;

        public GSLoader(HTTPLoader loader)
        {
            _loader = loader;
        }

        /// <summary>
        /// Calls back (json, true), or (empty, false) when the service cannot be read.
        /// </summary>
        public void LoadAllSheets(string sheetId, Action<string, bool> callback)
        {
            _loader.Get(string.Format(UrlFormat, Uri.EscapeDataString(sheetId)), callback);
        }
    }
}
