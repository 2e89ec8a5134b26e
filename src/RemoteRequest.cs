/*
 * Sends named requests to a server as Unity coroutines and keeps an optional, time-limited
 * response cache for each method name. One persistent instance is kept alive across scenes.
 * SetServerRoot sets the prefix that Request joins to each method name. SetCacheUpdateInterval
 * decides which names are cached and for how long. Request first asks TryGetCache and answers at
 * once on a hit; otherwise it waits on the WWW download and stores successful text through
 * TryUpdateCache before calling back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// RemoteRequest.cs, 
/// 請求伺服器工具
/// </summary>
public class RemoteRequest : MonoBehaviour
{
    //Singeton
    private static RemoteRequest _instance = null;
    /// <summary>
    /// Set only by the first Awake, so it is null until some instance has woken.
    /// </summary>
    public static RemoteRequest Instance { get { return _instance; } }


    #region vars

    private string serverRoot = string.Empty;

    /// key: path/methodName ex dev/list, value: responseStrings end
    private Dictionary<string, string> responseCached;
    /// <summary>
    /// Seconds a stored response stays valid for each method name; only names present here are ever
    /// cached.
    /// </summary>
    private Dictionary<string, float> cacheUpdateInterval;
    /// <summary>
    /// Time.time when the response was stored, or -1 while nothing is stored.
    /// </summary>
    private Dictionary<string, float> cacheLastUpdateTime;

    public bool isEnableLog = false;
    #endregion

    #region Unity function

    void Awake()
    {

        // Singeton
        if (_instance != null)
        {
            // A later copy removes its own GameObject, so the first instance and its caches
            // survive scene loads.
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        _instance = this;

        responseCached = new Dictionary<string, string>();
        cacheUpdateInterval = new Dictionary<string, float>();
        cacheLastUpdateTime = new Dictionary<string, float>();
    }

    #endregion

    #region cache help

    /// <summary>
    /// Registering a name, or registering it again, also empties its entry, so a changed interval
    /// never serves an older response.
    /// </summary>
    public void SetCacheUpdateInterval(string methodName, float time)
    {
        cacheUpdateInterval[methodName] = time;
        responseCached[methodName] = null;
        cacheLastUpdateTime[methodName] = -1;
    }

    /// <summary>
    /// Only names registered through SetCacheUpdateInterval are reset, and their intervals are
    /// kept, so caching resumes with the next successful response.
    /// </summary>
    public void ClearCaches()
    {
        foreach (var methodName in cacheUpdateInterval.Keys)
        {
            responseCached[methodName] = null;
            cacheLastUpdateTime[methodName] = -1;
        }
    }
    #endregion

    #region public functions
    public void SetServerRoot(string url)
    {
        serverRoot = url;
    }

    // 嘗試取快取
    public string TryGetCache(string key)
    {
        // A zero or negative interval turns caching off for that key.
        if (cacheUpdateInterval.ContainsKey(key) && cacheUpdateInterval[key] > 0)
        {
            if (cacheLastUpdateTime[key] < 0)
            {
                return null;
            }
            // Example: a response stored at Time.time 100 with interval 300 is still served at
            // 400, but not at 400.1.
            if (Time.time > cacheLastUpdateTime[key] + cacheUpdateInterval[key])
            {
                return null;
            }
            return responseCached[key];
        }
        return null;
    }

    public void TryUpdateCache( string key ,string value)
    {
        // Unregistered names, and names whose interval is zero or below, are ignored.
        if (cacheUpdateInterval.ContainsKey(key) && cacheUpdateInterval[key] > 0)
        {
            cacheLastUpdateTime[key] = Time.time;
            responseCached[key] = value;
        }
    }

    /// <summary>
    /// On a cache hit, onFinished runs synchronously in the coroutine's first step, before any
    /// frame passes.
    /// </summary>
    public IEnumerator Request(string methodName, WWWForm methodParams, DelegateIntString onFinished)
    {
        //--- Try Get Cache
        var response = TryGetCache(methodName);
        if (response != null)
        {
            onFinished(ResultCode.Success, response);
            yield break;
        }
        //-- try update cache at bottom on www.text



        string url = serverRoot + methodName;
        WWW www;

        // Without parameters the request is a plain fetch; with parameters the form is sent as the
        // body.
        if (methodParams == null)
        {
            www = new WWW(url);
        }
        else
        {
            methodParams.headers["Content-Type"] = "application/json";
            www = new WWW(url, methodParams);
        }

        yield return www;

        // On failure the error text is passed on and the cache is left untouched.
        if (www.error != null)
        {
            onFinished(ResultCode.Fail, www.error.ToString());
        }
        else
        {
            // try update cache
            TryUpdateCache( methodName ,www.text);

            onFinished(ResultCode.Success, www.text);
        }
    }

    /// <summary>
    /// jsonString carries the response text on Success and the error message on Fail.
    /// </summary>
    public delegate void DelegateIntString(ResultCode result, string jsonString);
    public enum ResultCode
    {
        Success,
        Fail
    }
    #endregion

}
