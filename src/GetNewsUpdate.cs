/*
 * At Start, loads cached news from "NewNews.data", then posts a request to "News/getnews" with the
 * store name and app version. On an OK response, LastNews.NEWS is replaced by the parsed JSON
 * array and LastNews is written back to the same file. Other responses leave the cached news as it
 * was.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Utilities;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GetNewsUpdate : MonoBehaviour, IEzSaver
{

    public class newsContent
    {
        public NewsMaster.NewsData[] NEWS;
        /// <summary>
        /// Kept inside newsContent, so these ids are written to and read from the same file as the
        /// news.
        /// </summary>
        public HashSet<long> seenIds = new HashSet<long>();
    }

    public static newsContent LastNews = null;

    /// <summary>
    /// check if there is any news ready to download
    /// </summary>
    public static void GetLatestNews()
    {
        // Has Newtonsoft's AOT helper keep List<long> support available on AOT builds before any
        // JSON work happens.
        AotHelper.EnsureList<long>();
        HttpWebRequestSender.Instance.SendPostRequest("News/getnews",
        "storename=" + VersionCheck.marketName + "&version=" + VersionCheck.Version + "&version=" + VersionCheck.Version.ToString(), GetNews, true, false, HttpWebRequestSender.DefaultTimeOut);
    }
    public static void Save()
    {
        EzSaverExtension.WriteToFile(null, LastNews, "NewNews.data");
    }
    void Start()
    {
        LastNews = this.ReadFromFile<newsContent>("NewNews.data");
        GetLatestNews();
    }

    //news list packet incoming from server
    static void GetNews(HttpPostResponseData Data)
    {
        if (Data.StatusCode == System.Net.HttpStatusCode.OK)
        {
            LastNews.NEWS = JsonConvert.DeserializeObject<NewsMaster.NewsData[]>(Data.Response);
            Save();
        }
    }
}
