/*
 * Wraps server endpoints for submitting scores and fetching rankings, and turns their JSON replies
 * into typed objects with LitJson. One persistent instance points RemoteRequest at its serverRoot
 * in Start and registers user/getRanking for five-minute caching. Each public method builds a
 * WWWForm and runs RemoteRequest.Request as a coroutine on this component. A ranking reply is then
 * parsed in a second coroutine that spreads the work over several frames. That coroutine hands
 * back its last parsed object when the JSON text has not changed.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 連線到封裝好的Norvovex.API
/// 2016.4.23, Added caching for response
/// </summary>
public class RemoteRequestNorvovex : MonoBehaviour
{
    #region vars

    private static RemoteRequestNorvovex _instance;
    /// <summary>
    /// Copied to RemoteRequest only in Init during Start, so a value changed later is not used
    /// until SetServerRoot is called again.
    /// </summary>
    public string serverRoot = "http://192.168.0.188:8888/APIServer/";

    public static RemoteRequestNorvovex Instance { get { return _instance; } }

    /// <summary>
    /// The last ranking text and the object parsed from it. OnGetRankingFinished compares against
    /// this text to skip parsing an identical reply.
    /// </summary>
    private string cachedGetRankingJson;
    private GetRankingResponse cachedGetRankingResponse;

    #endregion


    #region Structure

    /// <summary>
    /// Field names match the JSON keys that JsonMapper maps by name.
    /// </summary>
    [System.Serializable]
    public class UserRank
    {
        public int ranking;
        public string openId = null;
        public int score = 0;
        public string name = null;
        public string icon40 = null;
        public string icon100 = null;
    }

    [System.Serializable]
    public class SubmitScoreResponse
    {
        public int isSuccess;
        public UserRank userRank;
    }

    [System.Serializable]
    public class GetRankingResponse
    {
        /// <summary>
        /// OnGetRankingFinished fills only the per-type fields below and leaves ranks and userRank
        /// null.
        /// </summary>
        public UserRank[] ranks; //original
        public UserRank userRank;

        public UserRank[] ranksNormal;
        public UserRank[] ranksPunk;
        public UserRank[] ranksRobot;
        public UserRank[] ranksDog;

        public UserRank userRankNormal;
        public UserRank userRankPunk;
        public UserRank userRankRobot;
        public UserRank userRankDog;
    }

    [System.Serializable]
    public class CheckNewVersionResponse
    {
        public string ver;
        public string updateDetails;
    }


    /// <summary>
    /// On Fail each callback receives a null response.
    /// </summary>
    public delegate void DelegateSubmitScore(RemoteRequest.ResultCode result, SubmitScoreResponse response);
    public delegate void DelegateGetRanking(RemoteRequest.ResultCode result, GetRankingResponse response);
    public delegate void DelegateCheckNewVersion(RemoteRequest.ResultCode result, CheckNewVersionResponse response);

    #endregion



    #region Unity functions

    void Awake()
    {
        // Singleton
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        _instance = this;
    }

    void Start()
    {
        Init();
        // 300 seconds. This needs RemoteRequest.Instance to be set by the time this Start runs.
        RemoteRequest.Instance.SetCacheUpdateInterval("user/getRanking", 300); // for 5 mins
    }

    #endregion




    #region private functions

    private void Init()
    {
        RemoteRequest.Instance.SetServerRoot(serverRoot);
    }

    #endregion

    #region public functions

    /// <summary>
    /// 提交玩家積分
    /// </summary>
    /// <param name="openId">微信id</param>
    /// <param name="name">玩家暱稱</param>
    /// <param name="gender">gender</param>
    /// <param name="maxScore">玩家目前最高積分</param>
    /// <param name="icon40">玩家微信頭像的40x40url</param>
    /// <param name="icon100">玩家微信頭像的100x100url</param>
    /// <param name="catType">Refer to const</param>
    /// <param name="onFinished">delegate</param>
    public void SubmitScore(string openId, int userType, string name, string gender, int maxScore, string icon40, string icon100, string catType, DelegateSubmitScore onFinished)
    {
        // These fields are posted as the form body; catType takes one of the CAT_TYPE values.
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("openId", openId);
        wwwForm.AddField("userType", userType);
        wwwForm.AddField("name", name);
        wwwForm.AddField("gender", gender);
        wwwForm.AddField("maxScore", maxScore);
        wwwForm.AddField("icon40", icon40);
        wwwForm.AddField("icon100", icon100);
        wwwForm.AddField("catType", catType);

        // The callback runs when the request ends. On success the whole reply is mapped to
        // SubmitScoreResponse.
        StartCoroutine(RemoteRequest.Instance.Request("user/saveInfo", wwwForm, delegate (RemoteRequest.ResultCode result, string jsonString) {
          
            if ( result == RemoteRequest.ResultCode.Fail)
            {
                onFinished(result, null);
            }
            else
            {
                SubmitScoreResponse response = JsonMapper.ToObject<SubmitScoreResponse>(jsonString);
                onFinished(result, response);
            }
        }));
    }



    /// <summary>
    /// 取得玩家排名清單
    /// </summary>
    /// <param name="openId">微信id</param>
    /// <param name="onFinished">delegate</param>
    public void GetRanking(string openId, DelegateGetRanking onFinished)
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("openId", openId);

        // Both fresh replies and RemoteRequest cache hits pass through OnGetRankingFinished, so a
        // cached text reaches the identical-text check there.
        StartCoroutine(RemoteRequest.Instance.Request("user/getRanking", wwwForm, delegate (RemoteRequest.ResultCode result, string jsonString) {

            StartCoroutine(OnGetRankingFinished(result, jsonString, onFinished));

        }));
    }

    /// <summary>
    /// 用來檢查更新
    /// </summary>
    /// <param name="onFinished"></param>
    public void CheckNewVersion( DelegateCheckNewVersion onFinished)
    {
        // No request is made, so callers always get Fail and null at once.
        onFinished(RemoteRequest.ResultCode.Fail, null);
    }
    #endregion

    #region private functions

    /// <summary>
    /// Accepted values for SubmitScore's catType parameter.
    /// </summary>
    public static readonly string CAT_TYPE_NORMAL = "normal";
    public static readonly string CAT_TYPE_ROBOT = "robot";
    public static readonly string CAT_TYPE_PUNK = "punk";
    public static readonly string CAT_TYPE_DOG = "dog";

    private IEnumerator OnGetRankingFinished(RemoteRequest.ResultCode  result,string jsonString, DelegateGetRanking onFinished)
    {
        if (result == RemoteRequest.ResultCode.Fail)
        {
            onFinished(result, null);
        }
        else
        {
            // Plain string equality. When RemoteRequest serves its cached text, the earlier object
            // is returned without parsing, so callers share the same instance.
            if (cachedGetRankingJson == jsonString)
            {
                onFinished(result, cachedGetRankingResponse);
                yield break;
            }

            var json = JsonMapper.ToObject(jsonString);
            GetRankingResponse response = new GetRankingResponse();
            // Waits one frame after the first parse so the remaining work spreads across frames.
            yield return null;// some skip

            #region get user rank
            // Each per-type user rank is read only when its key exists and is not null; otherwise
            // the field stays null.
            if (json.Keys.Contains("userRankNormal") && json["userRankNormal"] != null)
            {
                response.userRankNormal = JsonMapper.ToObject<UserRank>(json["userRankNormal"].ToJson());
            }
            if (json.Keys.Contains("userRankPunk") && json["userRankPunk"] != null)
            {
                response.userRankPunk = JsonMapper.ToObject<UserRank>(json["userRankPunk"].ToJson());
            }
            if (json.Keys.Contains("userRankDog") && json["userRankDog"] != null)
            {
                response.userRankDog = JsonMapper.ToObject<UserRank>(json["userRankDog"].ToJson());
            }
            if (json.Keys.Contains("userRankRobot") && json["userRankRobot"] != null)
            {
                response.userRankRobot = JsonMapper.ToObject<UserRank>(json["userRankRobot"].ToJson());
            }
            #endregion

            #region ranks
            // Each element is serialized back to JSON and mapped to UserRank, and one frame passes
            // after each array. If the value is not an array, the field stays null.
            if (json["ranksNormal"].IsArray)
            {
                response.ranksNormal = new UserRank[json["ranksNormal"].Count];
                for (int i = 0; i < response.ranksNormal.Length; i++)
                {
                    response.ranksNormal[i] = JsonMapper.ToObject<UserRank>(json["ranksNormal"][i].ToJson());
                }
                yield return null;// some skip
            }
            if (json["ranksPunk"].IsArray)
            {
                response.ranksPunk = new UserRank[json["ranksPunk"].Count];
                for (int i = 0; i < response.ranksPunk.Length; i++)
                {
                    response.ranksPunk[i] = JsonMapper.ToObject<UserRank>(json["ranksPunk"][i].ToJson());
                }
                yield return null;// some skip
            }
            if (json["ranksRobot"].IsArray)
            {
                response.ranksRobot = new UserRank[json["ranksRobot"].Count];
                for (int i = 0; i < response.ranksRobot.Length; i++)
                {
                    response.ranksRobot[i] = JsonMapper.ToObject<UserRank>(json["ranksRobot"][i].ToJson());
                }
                yield return null;// some skip
            }
            if (json["ranksDog"].IsArray)
            {
                response.ranksDog = new UserRank[json["ranksDog"].Count];
                for (int i = 0; i < response.ranksDog.Length; i++)
                {
                    response.ranksDog[i] = JsonMapper.ToObject<UserRank>(json["ranksDog"][i].ToJson());
                }
                yield return null;// some skip
            }
            #endregion
            // Both cache fields are set only after parsing completes, so they always describe the
            // same reply.
            cachedGetRankingResponse = response;
            cachedGetRankingJson = jsonString;

            onFinished(result, response);
        }
    }
    #endregion


}
