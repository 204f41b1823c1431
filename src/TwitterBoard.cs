/*
 * Shows tweets for a fixed hashtag on a set of TwitterDisplay panels. The search request goes out
 * through TwitterCombo, and the response arrives on TwitterManager events subscribed in Awake. The
 * parsed texts fill tweets, and any coordinates go into tweetsLocationMap. Each time the board is
 * enabled, it fades in and starts CycleTweets. CycleTweets feeds the panels one at a time and asks
 * for a refresh when the list runs short. HideBoard fades out and then deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Prime31;
using System.Linq;

/// <summary>
/// Display random tweet for a set amount of time
/// </summary>
public class TwitterBoard : MonoBehaviour {

    /// <summary>
    /// JSON keys read from the search response.
    /// </summary>
    const string TWAPI_TWEETS_SEARCH_METADATA = "search_metadata";
    const string TWAPI_TWEETS_QUERY = "query";
    const string TWAPI_TWEETS_STATUSES = "statuses";
    const string TWAPI_TWEETS_ENTITIES = "entities";
    const string TWAPI_TWEETS_URLS = "urls";
    const string TWAPI_TWEETS_MENTIONS = "user_mentions";
    const string TWAPI_TWEETS_TWEET_BODY = "text";
    const string TWAPI_TWEETS_LOCATION_COORDS = "coordinates";

    private class TweetLocation {
        public float latitude;
        public float longitude;
        public TweetLocation(float latitude, float longitude) {
            this.latitude = latitude;
            this.longitude = longitude;
        }
    }

    [SerializeField]
    private TwitterDisplay[] tweetDisplay;
    [SerializeField]
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Seconds to wait after a full pass over all displays; tweetCycleOffset is the wait between
    /// consecutive displays. With 3 displays, an offset of 2 and a cycle time of 10, one round
    /// takes 16 seconds.
    /// </summary>
    [SerializeField]
    private float tweetCycleTime = 10;
    [SerializeField]
    private float tweetCycleOffset = 2;

    const float TWEEN_IN_TIME = 3.0f;
    const float TWEEN_OUT_TIME = 1.0f;
    /// <summary>
    /// Minimum number of seconds between two search requests.
    /// </summary>
    const float TWITTER_RATE_LIMIT = 0.2f;
    List<string> tweets = new List<string>();
    /// <summary>
    /// Keys are indices into tweets, and only tweets that carry coordinates have an entry.
    /// </summary>
    Dictionary<int, TweetLocation> tweetsLocationMap = new Dictionary<int, TweetLocation>();
    int tweetIndex;
    float lastUpdateTime;
    /// <summary>
    /// Set when a request is sent and cleared by either response handler, so only one request is
    /// outstanding at a time.
    /// </summary>
    bool isLoading;

    private void Awake() {
        TwitterManager.requestDidFinishEvent += HandleRequestSuccessful;
        TwitterManager.requestDidFailEvent += HandleRequestFailed;
        uConsole.Log("TwitterBoard Start");
    }

    private void OnDestroy() {
        TwitterManager.requestDidFinishEvent -= HandleRequestSuccessful;
        TwitterManager.requestDidFailEvent -= HandleRequestFailed;
        uConsole.Log("ByeTwitter");
    }

    /// <summary>
    /// OnEnable runs on every activation, so showing the board again after DoneHiding restarts both
    /// the fade and the cycle.
    /// </summary>
    private void OnEnable() {
        StartCoroutine(TweenAlphaUp());
        StartCoroutine(CycleTweets());
    }

    private IEnumerator TweenAlphaUp() {
        float factor = 0.0f;
        float length = TWEEN_IN_TIME;

        // factor counts elapsed seconds. Mathf.Lerp clamps it to 1, so alpha is full after one
        // second while the loop keeps running until TWEEN_IN_TIME has passed.
        while(factor <= length) {
            canvasGroup.alpha = Mathf.Lerp(0.0f, 1.0f, factor);
            yield return new WaitForEndOfFrame();
            factor += Time.deltaTime;
        }

        canvasGroup.alpha = 1.0f;
    }

    public void HideBoard() {
        StartCoroutine(TweenAlphaDown());
    }

    /// <summary>
    /// Lerps the alpha down from 1f -> 0f
    /// </summary>
    /// <returns></returns>
    private IEnumerator TweenAlphaDown() {
        // Alpha reaches 0 after one second, and the object is deactivated once TWEEN_OUT_TIME has
        // elapsed.
        float factor = 0.0f;
        float length = TWEEN_OUT_TIME;

        while(factor <= length) {
            canvasGroup.alpha = Mathf.Lerp(1.0f, 0.0f, factor);
            yield return new WaitForEndOfFrame();
            factor += Time.deltaTime;
        }

        canvasGroup.alpha = 0.0f;
        DoneHiding();
    }

    private void DoneHiding() {
        StopCoroutine(CycleTweets());
        StopCoroutine(TweenAlphaUp());
        StopCoroutine(TweenAlphaDown());
        // Deactivating the GameObject stops every coroutine running on this MonoBehaviour.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Cycles the tweets through the TwitterDisplay graphics
    /// </summary>
    /// <returns></returns>
    private IEnumerator CycleTweets() {
        LocationManager locMan = ServiceLocator.Get<LocationManager>();
        // Without a LocationManager, tweets are shown without the distance suffix.
        if(locMan == null) {
            DebugUtils.LogWarning("LocationManager is null in Twitter Board", 1);
        }
        while(true) {
            for(int i = 0; i < tweetDisplay.Length; ++i) {
                // At the end of the list the index wraps to 0. A refresh is requested only if
                // there are fewer tweets than displays: with 3 displays, 1 tweet triggers a
                // request, while 5 tweets are simply reused.
                if(tweetIndex >= tweets.Count) {
                    tweetIndex = 0;
                    if(!isLoading && tweets.Count < tweetDisplay.Length) {
                        UpdateTweets();
                    }
                }

                // With no tweets, the pass ends early and waits tweetCycleTime. On the first run
                // this is where the initial request is sent.
                if(tweets.Count == 0) {
                    break;
                }

                int currentIndex = tweetIndex++;
                string textToDisplay = tweets[currentIndex];
                TweetLocation tweetLoc;
                if(locMan != null && tweetsLocationMap.TryGetValue(currentIndex, out tweetLoc)) {
                    float distanceFromUser = locMan.GetDistanceFromCurrent(tweetLoc.latitude, tweetLoc.longitude);
                    // A negative distance is treated as unknown and adds no suffix.
                    if(distanceFromUser >= 0) {
                        // For a distance of 12.4 the suffix reads "12" followed by
                        // LocationManager.DISTANCE_UNITS and " From Here".
                        textToDisplay = string.Format("{0}\n{1}{2} From Here", textToDisplay, Mathf.RoundToInt(distanceFromUser), LocationManager.DISTANCE_UNITS);
                    }
                }

                tweetDisplay[i].SetNextTweet(textToDisplay);

                yield return new WaitForSeconds(tweetCycleOffset);
            }

            yield return new WaitForSeconds(tweetCycleTime);
        }
    }

    public void UpdateTweets() {
        float currentTime = Time.time;
        // Does nothing while a request is pending or within TWITTER_RATE_LIMIT seconds of the last
        // one.
        if(isLoading || lastUpdateTime + TWITTER_RATE_LIMIT > currentTime) {
            return;
        }

        string httpMethod = "GET";
        string apiEndpoint = "1.1/search/tweets.json";
        Dictionary<string, string> parameters = new Dictionary<string, string> { { "q", "#projgiants" } };
        uConsole.Log("UpdateTweets");
        TwitterCombo.performRequest(httpMethod, apiEndpoint, parameters);
        lastUpdateTime = currentTime;
        isLoading = true;
    } 
    #region Twitter response handling

    private void HandleRequestFailed(object data) {
        isLoading = false;
        uConsole.Log("Twitter Fail - " + data);
    }

    private void HandleRequestSuccessful(object data) {
        isLoading = false;
        Dictionary<string, object> json = data as Dictionary<string, object>;
        Dictionary<string, object> metaData = json[TWAPI_TWEETS_SEARCH_METADATA] as Dictionary<string, object>;
        string query = metaData[TWAPI_TWEETS_QUERY] as string;
        // Responses to any other query arriving on the shared TwitterManager event are ignored.
        if(query != WWW.EscapeURL("#projgiants")) {
            return;
        }
        // The old list is replaced only after the query matches, so a foreign response leaves the
        // current tweets showing.
        tweets.Clear();
        tweetsLocationMap.Clear();
        List<object> tweetsDictionaries = json[TWAPI_TWEETS_STATUSES] as List<object>;
        for(int i = 0; i < tweetsDictionaries.Count; i++) {
            Dictionary<string, object> tweet = tweetsDictionaries[i] as Dictionary<string, object>;
            Dictionary<string, object> entityDict = tweet[TWAPI_TWEETS_ENTITIES] as Dictionary<string, object>;
            List<object> urlList = entityDict[TWAPI_TWEETS_URLS] as List<object>;
            List<object> mentionsList = entityDict[TWAPI_TWEETS_MENTIONS] as List<object>;


            // Tweets that contain links or user mentions are skipped.
            if(urlList.Count > 0 || mentionsList.Count > 0) {
                continue;
            }

            string text = WWW.UnEscapeURL(tweet[TWAPI_TWEETS_TWEET_BODY] as string);
            tweets.Add(text);

            Dictionary<string, object> locationDictionary = tweet[TWAPI_TWEETS_LOCATION_COORDS] as Dictionary<string, object>;
            if(locationDictionary == null) {
                continue;
            }
            // GeoJSON order is [longitude, latitude], which is why index 1 becomes latitude below.
            List<object> coordinateObjects = locationDictionary[TWAPI_TWEETS_LOCATION_COORDS] as List<object>;

            List<float> coords = coordinateObjects.ConvertAll<float>((input) => {
                return Convert.ToSingle(input);
            });


            // tweets.Count - 1 is the index of the tweet just added.
            tweetsLocationMap[tweets.Count - 1] = new TweetLocation(coords[1], coords[0]);
        }

        uConsole.Log("Twitter returned " + tweets.Count + " tweets.");

        if(tweets.Count == 0) {
            // The placeholder gives CycleTweets something to show. Because it leaves the count
            // below the number of displays, later passes keep requesting new tweets.
            tweets.Add("No Tweets Available");
        }

        // The next pass starts from the beginning of the new list.
        tweetIndex = 0;
    }

    #endregion
}
