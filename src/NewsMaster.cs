/*
 * Builds a scrollable grid of news units from the cached news list and records which items the
 * player has seen. Once an item becomes visible in the scroll panel, its id is added to
 * GetNewsUpdate.LastNews.seenIds and the list is saved. The item whose id equals centerId is
 * scrolled into the center a few frames after the grid is built.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using System.Collections;

public class NewsMaster : MonoBehaviour
{

    public GameObject NewsUnitPrefab;
    public UIExtensions.Grid Grid;
    public class NewsData
    {
        public long id;
        public string storename;
        public string title;
        public string content;
        public string image_url;
        public string intent;
        public string extra;
        /// <summary>
        /// Defaults to the Android VIEW action. NewsUnitScript passes it with the intent on
        /// Android.
        /// </summary>
        public string intentaction = "android.intent.action.VIEW";
    }

    private NewsData[] data;

    [HideInInspector]
    public long centerId;
    public UIScrollView scrollView;

    private List<NewsUnitScript> newsInstances = new List<NewsUnitScript>();

    // Use this for initialization
    void Start()
    {
        // Does nothing when the cache is empty, and then the scroll callbacks are not attached
        // either.
        if (GetNewsUpdate.LastNews != null && GetNewsUpdate.LastNews.NEWS != null && GetNewsUpdate.LastNews.NEWS.Length > 0)
        {
            data = GetNewsUpdate.LastNews.NEWS;
            FillInGrid();

            // The visibility check runs after a drag ends, when movement stops and during
            // momentum, so items scrolled into view get marked as seen.
            scrollView.onDragFinished = UpdateVisiblity;
            scrollView.onStoppedMoving = UpdateVisiblity;
            scrollView.onMomentumMove = UpdateVisiblity;
        }
    }

    void GetNewsData()
    {
        // Fetches news for the current store. OnGotNews rebuilds the grid from the reply.
        HttpWebRequestSender.Instance.SendPostRequest("News/getnews", "storename=" + VersionCheck.marketName, OnGotNews,true);
    }

    void OnGotNews(HttpPostResponseData response)
    {
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            data = JsonConvert.DeserializeObject<NewsData[]>(response.Response);
            FillInGrid();
        }
    }
    
    void FillInGrid()
    {
        // Old children and tracked units are both removed, so rebuilding never leaves duplicates.
        TransformHelper.ClearChildren(Grid.transform);
        newsInstances.Clear();
        for (int i = 0; i < data.Length; i++)
        {
            GameObject go = Instantiate(NewsUnitPrefab);
            go.transform.SetParent(Grid.transform);
            go.transform.localScale = Vector3.one;
            go.GetComponent<NewsUnitScript>().Init(data[i]);
            newsInstances.Add(go.GetComponent<NewsUnitScript>());
            go.SetActive(true);
            if (data[i].id == centerId)
            {                
                // Centering is delayed by a coroutine because Reposition runs only after this
                // loop.
                StartCoroutine(CenteringChild(go));
            }
        }

        Grid.Reposition();
    }

    IEnumerator CenteringChild(GameObject go)
    {
        // Waits two frames so the grid layout is applied before centering.
        yield return null;
        yield return null;
        go.AddComponent<CenterOnScrollView>().SetToCenter();
        SpringPanel springPanel = scrollView.panel.GetComponent<SpringPanel>();
        if (springPanel != null)
        {
            // Also checks visibility when the centering spring finishes, since that motion may not
            // fire the scroll view callbacks.
            springPanel.onFinished = UpdateVisiblity;
        }
    }

    void UpdateVisiblity()
    {
        if(newsInstances != null && newsInstances.Count > 0)
        {
            bool haschanged = false;
            for(int i = 0; i < newsInstances.Count; i++)
            {
                // An id is added only if it is visible and not already present, so seenIds holds
                // no duplicates from here.
                if(scrollView.panel.IsVisible(newsInstances[i].GetComponent<UIWidget>()) && !GetNewsUpdate.LastNews.seenIds.Contains(newsInstances[i].Id))
                {
                    GetNewsUpdate.LastNews.seenIds.Add(newsInstances[i].Id);
                    haschanged = true;
                }
            }

            // Saves at most once per check, and only if something new was seen.
            if (haschanged)
                GetNewsUpdate.Save();
        }
    }
}
