/*
 * Queries the product web site for release information. RetrieveLatestBuildDate downloads the
 * support page, finds this product's build-date phrase, and fills the cached build date, its
 * DateTime and its tick count, or flags the product as absent. The properties below only read
 * those cached fields, so they keep their defaults until that method has run. The version-data
 * page is downloaded into mRemoteVersionData by the first lookup that finds it empty.
 * InstalledVersionLatest, GetInstalledEditionVersion and EditionFlagged all parse the line whose
 * key is the edition stub's first seven characters plus a dash. Both downloads go through
 * DownloadData, which gives an empty string on failure.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Net;

internal static class clsCopyright
{
    internal const int RELEASE_COUNTDOWN = 7;

    #region Data

    /// <summary>
    /// Raw text of the version-data page. Empty means it was not fetched yet or the fetch failed,
    /// so each lookup below retries the download while it stays empty.
    /// </summary>
    private static string mRemoteVersionData = "";

    internal const string SUPPORT_PAGE = "support.html";

    #endregion

    #region Methods

    /// <summary>
    /// Fetches a page as a string and tries once more after a two-second pause if the first attempt
    /// throws. When both attempts fail it returns an empty string, which every caller treats as no
    /// data. The finally block disposes the client on every path, including the early returns.
    /// </summary>
    private static string DownloadData(string url)
    {
        WebClient wc = new WebClient();

        // When a proxy is configured, the request carries the current user's default credentials.
        if (wc.Proxy != null)
        {
            wc.UseDefaultCredentials = true;
        }

        try
        {
            return wc.DownloadString(url);
        }
        catch
        {

            Thread.Sleep(2000);

            try
            {
                return wc.DownloadString(url);
            }
            catch
            {
            }
        }
        finally
        {
            wc.Dispose();
        }

        return "";
    }


    /// <summary>
    /// Cached results of RetrieveLatestBuildDate; they keep these defaults when the page can't be
    /// downloaded or parsed.
    /// </summary>
    private static string mLatestBuildDate = "";
    private static DateTime mLatestBuildDateTime = DateTime.MinValue;
    private static long mLatestBuildDateTicks = 0;
    private static bool mProductNotAvailable = false;

    /// <summary>
    /// download the information file;
    /// </summary>
    internal static void RetrieveLatestBuildDate()
    {
        clsLogger.WriteTraceMetric("+ RetrieveLatestBuildDate");

        // The build date is the text from just after the product's phrase up to the next period,
        // so the page must end the date with a '.'. If it parses, the long-date form is kept and a
        // tick count is read from the first '<!-- ticks:N-->' comment after the phrase; otherwise
        // the raw text is kept as the version string. Any exception is swallowed, leaving the
        // fields already set, and the closing trace line is then not written.
        try
        {
            string fileContents = DownloadData(SUPPORT_URL);

            if (fileContents.Length > 0)
            {
                // GetMatchPosition gives the index just past the build phrase, or -1.
                int startIndex = GetMatchPosition(fileContents, App.ProductName);

                if (startIndex > -1)
                {
                    int endIndex = fileContents.IndexOf('.', startIndex);

                    if (endIndex > -1)
                    {
                        string date = fileContents.Substring(startIndex, endIndex - startIndex);

                        if (DateTime.TryParse(date, out mLatestBuildDateTime))
                        {
                            mLatestBuildDate = mLatestBuildDateTime.ToLongDateString();

                            int tsStart = clsBaseUtil.IndexOf(fileContents, "<!-- ticks:", startIndex);

                            if (tsStart > -1)
                            {
                                int tsEnd = clsBaseUtil.IndexOf(fileContents, "-->", tsStart);

                                if (tsEnd > -1)
                                {
                                    int nStart = tsStart + "<!-- ticks:".Length;
                                    long val;

                                    if (long.TryParse(fileContents.Substring(nStart, tsEnd - nStart).Trim(), out val))
                                    {
                                        mLatestBuildDateTicks = val;
                                    }
                                }
                            }
                        }
                        else
                        {
                            mLatestBuildDate = date;
                        }
                    }
                }
                else
                {
                    // Set only when the page downloaded but holds neither phrase for this product;
                    // a failed download leaves it false.
                    mProductNotAvailable = true;
                }
            }

            clsLogger.WriteTraceMetric("- RetrieveLatestBuildDate");
        }
        catch
        {
        }
    }

    internal static bool ProductNotAvailable
    {
        get
        {
            return mProductNotAvailable;
        }
    }

    /// <summary>
    /// Replaces the cache with the downloaded page, even when the result is empty.
    /// </summary>
    internal static void RetrieveRemoteVersionData()
    {
        mRemoteVersionData = DownloadData(SiteURL + "/" + clsEditionInfo.GetVersionDataPage());
    }

    #endregion

    #region Properties

    /// <summary>
    /// Base that every page address below is built on.
    /// </summary>
    internal static string SiteURL
    {
        get
        {
            return "https://www.product-site.example";
        }
    }

    /// <summary>
    /// Order page for the first App flag in this sequence that is set; an empty string when none of
    /// the eleven flags is set.
    /// </summary>
    internal static string BuyURL
    {
        get
        {
            if (App.IsCToCSharp)
                return SiteURL + "/order/order-cplus-to-csharp.html";
            else if (App.IsCToJava)
                return SiteURL + "/order/order-cplus-to-java.html";
            else if (App.IsCToPython)
                return SiteURL + "/order/order-cplus-to-python.html";
            else if (App.IsCSharpToC)
                return SiteURL + "/order/order-csharp-to-cplus.html";
            else if (App.IsCSharpToJava)
                return SiteURL + "/order/order-csharp-to-java.html";
            else if (App.IsCSharpToPython)
                return SiteURL + "/order/order-csharp-to-python.html";
            else if (App.IsInstantCS)
                return SiteURL + "/order/order-instant-csharp.html";
            else if (App.IsInstantVB)
                return SiteURL + "/order/order-instant-vb.html";
            else if (App.IsJavaToC)
                return SiteURL + "/order/order-java-to-cplus.html";
            else if (App.IsJavaToCSharp)
                return SiteURL + "/order/order-java-to-csharp.html";
            else if (App.IsJavaToPython)
                return SiteURL + "/order/order-java-to-python.html";
            else
                return "";
        }
    }

    /// <summary>
    /// Tests the flags in the same order as BuyURL but gives the download page.
    /// </summary>
    internal static string DownloadURL
    {
        get
        {
            if (App.IsCToCSharp)
                return SiteURL + "/download-cplus-to-csharp-converter.html";
            else if (App.IsCToJava)
                return SiteURL + "/download-cplus-to-java-converter.html";
            else if (App.IsCToPython)
                return SiteURL + "/download-cplus-to-python-converter.html";
            else if (App.IsCSharpToC)
                return SiteURL + "/download-csharp-to-cplus-converter.html";
            else if (App.IsCSharpToJava)
                return SiteURL + "/download-csharp-to-java-converter.html";
            else if (App.IsCSharpToPython)
                return SiteURL + "/download-csharp-to-python-converter.html";
            else if (App.IsInstantCS)
                return SiteURL + "/download-instant-csharp.html";
            else if (App.IsInstantVB)
                return SiteURL + "/download-instant-vb.html";
            else if (App.IsJavaToC)
                return SiteURL + "/download-java-to-cplus-converter.html";
            else if (App.IsJavaToCSharp)
                return SiteURL + "/download-java-to-csharp-converter.html";
            else if (App.IsJavaToPython)
                return SiteURL + "/download-java-to-python-converter.html";
            else
                return "";

        }
    }

    internal static string SUPPORT_URL
    {
        get
        {
            return SiteURL + "/" + SUPPORT_PAGE;
        }
    }

    internal static string SupportEmail
    {
        get
        {
            return @"mailto:info@product-site.example";
        }
    }

    /// <summary>
    /// Display text: the cached build date, or a placeholder until a retrieval has succeeded.
    /// </summary>
    internal static string ProductVersionAsString
    {
        get
        {
            if (mLatestBuildDate.Length > 0)
                return mLatestBuildDate;
            else
                return "<not available>";
        }
    }

    internal static DateTime LastModifiedDate
    {
        get
        {
            return mLatestBuildDateTime;
        }
    }

    internal static long LastModifiedDateTicks
    {
        get
        {
            return mLatestBuildDateTicks;
        }
    }

    private static int GetMatchPosition(string fileContents, string theProduct)
    {
        int index = GetMatchStartIndex(fileContents, theProduct);

        return GetMatchFinalIndex(fileContents, theProduct, index);
    }

    /// <summary>
    /// These phrase builders must match the support page's wording exactly, including the bold tags
    /// around the product name, or no match is found.
    /// </summary>
    internal static string CurrentVersionFormatText(string theProduct)
    {
        return "The current version of <b>" + theProduct + "</b> is ";
    }

    internal static string LatestBuildFormatText
    {
        get
        {
            return "The latest build is ";
        }
    }

    internal static int GetMatchStartIndex(string fileContents, string theProduct)
    {
        return clsBaseUtil.IndexOf(fileContents, CurrentVersionFormatText(theProduct));
    }

    /// <summary>
    /// When the current-version phrase was found, the result is just past the first 'The latest
    /// build is ' after it, or -1 if that is missing, with no fallback. The alternative phrase is
    /// searched from the start only when the first phrase was not found. Example: that phrase at
    /// index 100 with a ten-character product name gives 100 + 29 + 10 + 8 = 147.
    /// </summary>
    internal static int GetMatchFinalIndex(string fileContents, string theProduct, int startIndex)
    {
        if (startIndex > -1)
        {
            int finalIndex = clsBaseUtil.IndexOf(fileContents, LatestBuildFormatText, startIndex);

            if (finalIndex > -1)
            {
                return finalIndex + LatestBuildFormatText.Length;
            }
        }
        else
        {
            string buildFormat = "The latest build date for <b>" + theProduct + "</b> is ";
            int index = clsBaseUtil.IndexOf(fileContents, buildFormat, 0);

            if (index > -1)
            {
                return index + buildFormat.Length;
            }
        }

        return -1;
    }

    /// <summary>
    /// The key is the stub's first seven characters plus a dash, so the stub needs at least seven
    /// characters. With no line for the edition, active is set and 0 is returned. A value starting
    /// '0-' sets inTimeOut and returns 0. Otherwise the number before the next dash is returned, or
    /// 0 if it doesn't parse. Example: line 'ABCDEFG-1234-56-7*X' gives relevantData '1234-56-7*X'
    /// and returns 1234. With no data at all, both flags stay false and 0 is returned.
    /// </summary>
    [DebuggerHidden]
    internal static long InstalledVersionLatest(string theEditionStub, out bool active, out bool inTimeOut)
    {
        active = false;
        inTimeOut = false;

        if (mRemoteVersionData.Length == 0)
        {
            RetrieveRemoteVersionData();
        }

        if (mRemoteVersionData.Length > 0)
        {
            int index = clsBaseUtil.IndexOf(mRemoteVersionData, theEditionStub.Substring(0, 7) + "-");

            if (index == -1)
            {
                active = true;
                return 0;
            }
            else
            {
                int nextDashIndex = mRemoteVersionData.IndexOf('-', index);

                if (nextDashIndex > -1)
                {
                    // The entry must end with a line break; CRLF is tried first, then a bare LF.
                    // The slice below includes the break character, which Trim removes.
                    int endEditionIndex = clsBaseUtil.IndexOf(mRemoteVersionData, "\r\n", nextDashIndex);

                    if (endEditionIndex == -1)
                    {
                        endEditionIndex = clsBaseUtil.IndexOf(mRemoteVersionData, "\n", nextDashIndex);
                    }

                    if (endEditionIndex > -1)
                    {
                        string relevantData = mRemoteVersionData.Substring(nextDashIndex + 1, endEditionIndex - nextDashIndex).Trim();

                        if (clsBaseUtil.StartsWith(relevantData, "0-"))
                        {
                            inTimeOut = true;
                            return 0;
                        }

                        int nextNextDashIndex = relevantData.IndexOf('-');

                        try
                        {
                            if (nextNextDashIndex > -1)
                                return Convert.ToInt64(relevantData.Substring(0, nextNextDashIndex));
                            else
                                return Convert.ToInt64(relevantData);
                        }
                        catch
                        {
                            // not available
                            return 0;
                        }
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Reads the second and third dash-separated fields after the key; the third field ends at the
    /// first '*' or at line end. With the example line 'ABCDEFG-1234-56-7*X', assetID becomes 56
    /// and the second out value 7. Both stay 0 when the line or a field is missing, and a field
    /// that fails int.TryParse is set to 0.
    /// </summary>
    [DebuggerHidden]
    internal static void GetInstalledEditionVersion(string theEditionStub, out int assetID, out int redmineVersion)
    {
        assetID = 0;
        redmineVersion = 0;

        if (mRemoteVersionData.Length == 0)
        {
            RetrieveRemoteVersionData();
        }

        if (mRemoteVersionData.Length > 0)
        {
            int index = clsBaseUtil.IndexOf(mRemoteVersionData, theEditionStub.Substring(0, 7) + "-");

            if (index > -1)
            {
                int nextDashIndex = mRemoteVersionData.IndexOf('-', index);

                if (nextDashIndex > -1)
                {
                    int endEditionIndex = clsBaseUtil.IndexOf(mRemoteVersionData, "\r\n", nextDashIndex);

                    if (endEditionIndex == -1)
                    {
                        endEditionIndex = clsBaseUtil.IndexOf(mRemoteVersionData, "\n", nextDashIndex);
                    }

                    if (endEditionIndex > -1)
                    {
                        string relevantData = mRemoteVersionData.Substring(nextDashIndex + 1, endEditionIndex - nextDashIndex).Trim();

                        int nextNextDashIndex = relevantData.IndexOf('-');

                        if (nextNextDashIndex > -1)
                        {
                            int nextNextNextDashIndex = relevantData.IndexOf('-', nextNextDashIndex + 1);

                            if (nextNextNextDashIndex > -1)
                            {
                                int.TryParse(relevantData.Substring(nextNextDashIndex + 1, nextNextNextDashIndex - nextNextDashIndex - 1), out assetID);

                                int asteriskIndex = relevantData.IndexOf('*', nextNextNextDashIndex + 1);

                                if (asteriskIndex > -1)
                                {
                                    int.TryParse(relevantData.Substring(nextNextNextDashIndex + 1, asteriskIndex - nextNextNextDashIndex - 1), out redmineVersion);
                                    return;
                                }
                                else
                                {
                                    int.TryParse(relevantData.Substring(nextNextNextDashIndex + 1), out redmineVersion);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when the edition's line contains '*' followed by theFlag; this is a substring test, so
    /// a flag of 'X' also matches '*XY'. An empty flag, or a stub of seven characters or fewer,
    /// returns false without touching the cache. Unlike the two lookups above, the slice here
    /// starts at the key itself.
    /// </summary>
    [DebuggerHidden]
    internal static bool EditionFlagged(string theEditionStub, string theFlag)
    {
        if (theFlag.Length > 0)
        {
            if (theEditionStub.Length > 7)
            {
                if (mRemoteVersionData.Length == 0)
                {
                    RetrieveRemoteVersionData();
                }

                if (mRemoteVersionData.Length > 0)
                {
                    int index = clsBaseUtil.IndexOf(mRemoteVersionData, theEditionStub.Substring(0, 7) + "-");

                    if (index > -1)
                    {
                        int endEditionIndex = clsBaseUtil.IndexOf(mRemoteVersionData, "\r\n", index);

                        if (endEditionIndex == -1)
                        {
                            endEditionIndex = clsBaseUtil.IndexOf(mRemoteVersionData, "\n", index);
                        }

                        if (endEditionIndex > -1)
                        {
                            string relevantData = mRemoteVersionData.Substring(index, 1 + (endEditionIndex - index)).Trim();


                            if (relevantData.Contains("*" + theFlag))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    #endregion
}
