/*
 * Sends JSON requests to the game server and turns the replies into session state and player data.
 * Each public request method on HttpRequestHandler builds a request object and passes it to
 * DoRequest, which hands it to the HttpRequestDispatcher singleton. The dispatcher runs a
 * coroutine that posts the body, deflating it when large, then parses the reply as gzip or plain
 * JSON. Network failures go to a custom handler if one is given, otherwise to the default event,
 * which HttpRequestHandler uses to call the response callback with null. Response callbacks run
 * CheckResponse before touching the UserDataManager or GameManager singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Weldarix.JSON;
using com.BoomSDKPlatform;
using PelvoNia.HTTPRequest;
using UnityEngine;
using Ionic.Zlib;
using System.IO;
using Systems.GameData;

/// <summary>
/// Scene-level singleton that owns the coroutines doing the actual web requests, so callers with no
/// MonoBehaviour of their own can still send requests.
/// </summary>
public class HttpRequestDispatcher : SceneSingleton<HttpRequestDispatcher>
{
	/// <summary>
	/// Raised for network errors only when the caller gave no custom handler; it also receives the
	/// response handler, so a listener can still finish the caller's flow.
	/// </summary>
	public event Action<string, AbstractHTTPRequest, Action<JSONObject>>	DefaultOnNetworkErrorHandler;
	
	protected override void Awake()
	{
		base.Awake();
		
		// Keeps the dispatcher, its running request coroutines and the useGZip flag alive across
		// scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	public void DispatchRequest(Action<JSONObject> responseHandler, AbstractHTTPRequest requestData,
	                            Action<string, AbstractHTTPRequest> customNetworkErrorHandler)
	{
		StartCoroutine(_DispatchRequest(responseHandler, requestData, customNetworkErrorHandler));
	}

    /// <summary>
    /// Sent as both Content-Type and Accept, so the body and the expected reply share one media
    /// type.
    /// </summary>
    private const string  JsonMediaType = "application/vnd.pelvonia.zcgo+json";

    /// <summary>
    /// Bodies strictly longer than this are deflated: a 300-byte body is compressed, while a
    /// 256-byte body is sent as is.
    /// </summary>
    private const int MinimumCompressSize = 256;

    /// <summary>
    /// Starts true and is switched off for the rest of the dispatcher's life the first time a reply
    /// turns out to be plain JSON.
    /// </summary>
    private bool useGZip = true;

	/// <summary>
	/// Coroutine behind DispatchRequest: it posts, waits for the reply, then calls exactly one of
	/// the response handler, the custom error handler or the default error event.
	/// </summary>
	protected IEnumerator _DispatchRequest(Action<JSONObject> responseHandler, AbstractHTTPRequest requestData,
	                                       Action<string, AbstractHTTPRequest> customNetworkErrorHandler)
	{
		string debugInfo = ("Sending request to " + requestData.Url);
		if(requestData.PostData != null && requestData.PostData.Length > 0)
			debugInfo += (" - with data: " + Encoding.UTF8.GetString(requestData.PostData));

        Dictionary<string,string> headers = new Dictionary<string, string>{
            { "Content-Type",JsonMediaType},
            { "Accept",JsonMediaType},
        };

	    byte[] postData = requestData.PostData;

		WWW request;
        // Compression and its Content-Encoding header must change together, otherwise the server
        // would read deflated bytes as raw JSON or the other way round.
        if(postData != null && postData.Length > MinimumCompressSize) {
            postData = Compress(postData);
            headers["Content-Encoding"] = "deflate";
        }
        request = new WWW(requestData.Url, postData, headers);

		// Suspends the coroutine until the WWW request finishes; request.error and request.bytes
		// are only read after this.
		yield return request;

		// A null or empty error string counts as success, so the error branch runs only when WWW
		// reports a message.
		if(request.error == null || request.error.Length == 0)
		{
			JSONObject		parsedJSON;
            // While useGZip is on, the raw bytes are checked first, because a reply can arrive as
            // plain JSON even when gzip is expected.
            if (useGZip && request.bytes != null && request.bytes.Length>0)
			{
                string tmpStr = Encoding.UTF8.GetString(request.bytes);
                // Plain JSON is recognised when the UTF-8 decoding of the bytes has the same
                // length as request.text and begins with a brace; anything else goes to gzip
                // decompression.
                if(tmpStr.Length == request.text.Length && tmpStr.StartsWith("{")){
                    parsedJSON = JSONObject.Parse(tmpStr); 
                    //加载资源后，不是gzip格式的资源。有可能是chrome缓存的问题，至少清理掉了浏览器的缓存。
                    useGZip= false;
                }else{
                    parsedJSON = GetJsonFromGZIP(request.bytes);
                }
			}
            else if (!useGZip && !String.IsNullOrEmpty(request.text)){
                // Once useGZip has been turned off, every later reply is parsed straight from
                // request.text.
                parsedJSON = JSONObject.Parse(request.text);
            }else{
				// An empty body gives an empty JSONObject rather than null, so CheckResponse
				// treats it as a successful reply with no error key.
				parsedJSON = new JSONObject();
			}
            
			if(parsedJSON == null)
			{
			}
			
			// The handler is called on every successful transfer, even when the parsed JSON
			// carries a server error; callers check that themselves.
			if(responseHandler != null)
				responseHandler(parsedJSON);
		}
		else
		{
			// A custom handler takes precedence and gets no response handler, so in that case the
			// response handler is never called.
			if(customNetworkErrorHandler != null)
				customNetworkErrorHandler(request.error, requestData);
			else if(DefaultOnNetworkErrorHandler != null)
				DefaultOnNetworkErrorHandler(request.error, requestData, responseHandler);
		}
	}

    /// <summary>
    /// Inflates a gzip reply and parses its UTF-8 text as JSON.
    /// </summary>
    private JSONObject GetJsonFromGZIP(byte[] bytes)
	{
        byte[] decompressedBytes = Decompress(bytes);
        string BaseString = Encoding.UTF8.GetString(decompressedBytes);
		return JSONObject.Parse(BaseString);
	}

    /// <summary>
    /// Reads gzip data in 1024-byte blocks until Read returns zero and gathers the output in
    /// memory.
    /// </summary>
    public static byte[] Decompress(byte[] zippedData)
    {
        MemoryStream ms = new MemoryStream(zippedData);
        GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Decompress);
        MemoryStream outBuffer = new MemoryStream();
        byte[] block = new byte[1024];
        while (true)
        {
            int bytesRead = compressedzipStream.Read(block, 0, block.Length);
            if (bytesRead <= 0)
                break;
            else
                outBuffer.Write(block, 0, bytesRead);
        }
        // Only the gzip stream is closed; the output MemoryStream is read with ToArray afterwards.
        compressedzipStream.Close();
        return outBuffer.ToArray();
    }

    /// <summary>
    /// Produces raw deflate data, matching the deflate Content-Encoding header set by
    /// _DispatchRequest.
    /// </summary>
    public static byte[] Compress(byte[] original)
    {
        // Compress data
        using (var ms2 = new MemoryStream())
        {
            using (var zip = new DeflateStream(ms2, CompressionMode.Compress))
            {
                zip.Write(original, 0, original.Length);
            }
            // ToArray is called after the inner using block has disposed the DeflateStream, so all
            // compressed bytes have been flushed into the buffer.
            return ms2.ToArray();
        }
    }
}

/// <summary>
/// Game-level API on top of the dispatcher: it keeps the access and session tokens plus the last
/// server error, and turns each server call into a callback with typed results.
/// </summary>
public class HttpRequestHandler
{
	/// <summary>
	/// BoomPrefs key under which the access token is kept between runs.
	/// </summary>
	const string	VKToken = "VKlocalToken";
	
	/// <summary>
	/// Created when the type is first used, which runs the constructor and so touches the
	/// dispatcher singleton at that moment.
	/// </summary>
	static HttpRequestHandler instance = new HttpRequestHandler();
	
	public	static	HttpRequestHandler	Instance
	{
		get
		{
			return instance;
		}
	}
	
	public	string	AccessToken {get; private set;}
	public	string	SessionToken {get; private set;}
	/// <summary>
	/// Set by CheckResponse on each failed response and read by parseGameStartError to pick a
	/// specific GameStartError.
	/// </summary>
	public	string	LastServerErrorCode {get; private set;}
	public	string	LastServerErrorMessage {get; private set;}
	
	public	HttpRequestHandler()
	{
        // Removing before adding keeps a single DefaultNetworkError subscription even if several
        // HttpRequestHandler objects are built against the same dispatcher.
        SceneSingleton<HttpRequestDispatcher>.Instance.DefaultOnNetworkErrorHandler -= DefaultNetworkError;
		SceneSingleton<HttpRequestDispatcher>.Instance.DefaultOnNetworkErrorHandler += DefaultNetworkError;
		
		// Restores the saved access token; with no saved value AccessToken stays null and the
		// new-session request is sent without one.
		AccessToken = BoomPrefs.HasKey(VKToken) ? BoomPrefs.GetString(VKToken) : null;
	}

    /// <summary>
    /// The callback runs only when some JSON arrived; after a default network error the response is
    /// null and the callback is skipped, and server error replies are not checked.
    /// </summary>
    public void DoUpRequest(Action callback)
    {
        HTTPCheckRequest request = new HTTPCheckRequest();

        DoRequest(request, delegate (JSONObject json) {
            if (json != null) callback();
        });
    }

    /// <summary>
    /// Starts a session with the stored access token and reports one GameStartError to the
    /// callback, accessTokenLoginFail when the server error is not one of the specific codes.
    /// </summary>
    public void DoNewsessionRequest(Action<GameStartError> callback)
	{
		string token = AccessToken;
		NewSessionHTTPRequest request = new NewSessionHTTPRequest(token);
		
		DoRequest(request, delegate(JSONObject json) {
			bool result = CheckResponseThenLoadGameState(json);

			// Runs whatever the check result was, so tokens in a reply that also carries an error
			// are still stored; a null reply is ignored.
			LoadNewSessionData(json);
			

			callback(parseGameStartError(result,GameStartError.accessTokenLoginFail));
		});
	}

    /// <summary>
    /// Same flow as DoNewsessionRequest but logs in with a platform SDK token and nickname, falling
    /// back to sdkLoginServerError.
    /// </summary>
    public void DoNewsessionRequestSDK(Action<GameStartError> callback, SDKLoginPlatfrom sdkPlatform, string sdkToken, string nickName)
    {
        NewSessionSDKHTTPRequest request = new NewSessionSDKHTTPRequest(sdkPlatform, sdkToken, nickName);

        DoRequest(request, delegate(JSONObject json)
        {
            bool result = CheckResponseThenLoadGameState(json);

            LoadNewSessionData(json);

            callback(parseGameStartError(result, GameStartError.sdkLoginServerError));
        });
    }

	/// <summary>
	/// Maps a failed login to a specific error from LastServerErrorCode: for example flag false
	/// with code version gives cilentVersionTooLow, and an unrecognised code gives defaultError.
	/// </summary>
	private GameStartError parseGameStartError (bool flag, GameStartError defaultError)
	{
		if(flag) return GameStartError.success;
		
		if("maintenance".Equals(LastServerErrorCode))return GameStartError.serverMaintenance;
		
		if("version".Equals(LastServerErrorCode))return GameStartError.cilentVersionTooLow;

        if ("forbidden".Equals(LastServerErrorCode)) return GameStartError.platformForbidden;
		
		return defaultError;
	}
	
	/// <summary>
	/// Copies sessionToken and accessToken from a reply when present; missing keys leave the
	/// current values unchanged.
	/// </summary>
	private void LoadNewSessionData(JSONObject json)
	{
	    if (json == null) {
	        return;
	    }
	    if (json.ContainsKey("sessionToken")) {
            SessionToken = json.GetString("sessionToken");
	    }
	    if (json.ContainsKey("accessToken")) {
            string nextAccessToken = json.GetString("accessToken");
	        // The token is written to BoomPrefs only when it differs from the current one, so an
	        // unchanged token causes no write.
	        if (!nextAccessToken.Equals(AccessToken)) {
				BoomPrefs.SetString(VKToken, nextAccessToken);
				AccessToken = nextAccessToken;
			}
	    }
	}

    public void ChangeFashionRequest(int avatarID, Action<bool> callback)
    {
		GenericHTTPRequest request = new GenericHTTPRequest("avatar/equip", "avatarId", avatarID);

		// On success the equipped avatar is read back from the gamestate object in the reply
		// instead of trusting the requested avatarID.
		DoRequest(request, delegate(JSONObject json) {
			bool result = CheckResponse(json);
			if (result)
			{
				// copy from gamestate
                Singleton<UserDataManager>.Instance.SelfData.AvatarID = (int)json.GetObject("gamestate").GetNumber("avatar");
			}
			callback(result);
		});
    }

    public void RenameRequest(string nickName, Action<string> callback)
    {
		GenericHTTPRequest request = new GenericHTTPRequest("profile/rename", "newName", nickName);

		DoRequest(request, delegate(JSONObject json) {
			bool result = CheckResponse(json);
			if (result)
			{
                // The name stored locally is the one the server returns in profile, which may
                // differ from the requested nickName.
                if (json.ContainsKey("profile"))
				{
					string newName = json.GetObject("profile").GetString("nickName");
                    Singleton<UserDataManager>.Instance.SelfData.NickName = newName;
					
				}
				// The callback gets the reply's status string and runs only on success; on failure
				// it is not called.
				if (callback != null) {
					string str = json.GetString("status");
					callback(str);
				}
			}
			
			
		});
    }

    /// <summary>
    /// Rebuilds the level leaderboard and the player's own entry from the server reply, then
    /// reports success to the callback.
    /// </summary>
    public void GetLevelRankDataRequset(Action<bool> callback)
    {
        GenericHTTPRequest request = new GenericHTTPRequest("rank/level");

        DoRequest(request, delegate(JSONObject json)
        {
            bool result = CheckResponse(json);
            if (result)
            {
                // The list is emptied first so entries from an earlier fetch do not mix with the
                // new ones.
                Singleton<UserDataManager>.Instance._levelRankDataList.Clear();

                JSONArray users = json.GetArray("tops");

                for (int i = 0; i < users.Length; i++)
                {
                    RankItemData rankdata = new RankItemData();
                    rankdata.userid = (int)users[i].Obj.GetNumber("userId");
                    // Rank comes from the position in the tops array, so the server order decides
                    // it: index 0 is rank 1.
                    rankdata.rank = i + 1;
                    if(users[i].Obj.ContainsKey("level"))
                    {
                        rankdata.level = (int)users[i].Obj.GetNumber("level");
                        // Score defaults to the level and is overwritten by score when that key
                        // exists: level 5 alone gives score 5, while level 5 with score 120 gives
                        // 120.
                        rankdata.score = (int)users[i].Obj.GetNumber("level");
                    }
                    if (users[i].Obj.ContainsKey("score"))
                    {
                        rankdata.score = (int)users[i].Obj.GetNumber("score");
                    } 
                    rankdata.headid = (int)users[i].Obj.GetNumber("icon");
                    rankdata.name = users[i].Obj.GetString("nickName");
                    rankdata.rankType = 0;

                    Singleton<UserDataManager>.Instance.setLevelRankData(rankdata);


                    // Players not yet known are added to the user cache with basic profile fields,
                    // so later lookups such as GetUserDetailData can find them; known players are
                    // left as they are.
                    if (Singleton<UserDataManager>.Instance.getUserData(rankdata.userid)==null)
                    {
                        UserData userdata = new UserData();
                        userdata.UserId = rankdata.userid;
                        userdata.NickName = rankdata.name;
                        userdata.RankLevel = rankdata.level;
                        userdata.IconID = rankdata.headid;

                        Singleton<UserDataManager>.Instance.setUserData(userdata);
                    }
                }

                // The player's own entry takes rank from userRank and the remaining fields from
                // the local SelfData.
                if (json.ContainsKey("userRank"))
                {
                    RankItemData userrankdata = new RankItemData();
                    UserData currentuser = Singleton<UserDataManager>.Instance.SelfData;
                    userrankdata.userid = Singleton<UserDataManager>.Instance.SelfID;
                    userrankdata.rank = (int)json.GetNumber("userRank");
                    userrankdata.level = currentuser.RankLevel;
                    userrankdata.headid = currentuser.IconID;
                    userrankdata.name = currentuser.NickName;
                    userrankdata.rankType = 0;
                    
                    Singleton<UserDataManager>.Instance.SelfLevelRankData = userrankdata;
                }
                // Without userRank and without an earlier entry, a placeholder with rank -1 is
                // stored; an entry left from an earlier fetch is kept unchanged.
                if (Singleton<UserDataManager>.Instance.SelfLevelRankData == null)
                {
                    RankItemData userrankdata = new RankItemData();
                    UserData currentuser = Singleton<UserDataManager>.Instance.SelfData;
                    userrankdata.userid = Singleton<UserDataManager>.Instance.SelfID;
                    userrankdata.rank = -1;
                    userrankdata.level = currentuser.RankLevel;
                    userrankdata.headid = currentuser.IconID;
                    userrankdata.name = currentuser.NickName;
                    userrankdata.rankType = 0;

                    Singleton<UserDataManager>.Instance.SelfLevelRankData = userrankdata;
                }
            }

            callback(result);
        });
    }

    /// <summary>
    /// Same flow as the level leaderboard but for kills, with rankType 1 and SelfKillRankData as
    /// the own entry.
    /// </summary>
    public void GetKillRankDataRequset(Action<bool> callback)
    {
        GenericHTTPRequest request = new GenericHTTPRequest("rank/kill");

        DoRequest(request, delegate(JSONObject json)
        {
            bool result = CheckResponse(json);
            if (result)
            {
                Singleton<UserDataManager>.Instance._killRankDataList.Clear();

                JSONArray users = json.GetArray("tops");

                for (int i = 0; i < users.Length; i++)
                {
                    RankItemData rankdata = new RankItemData();
                    rankdata.userid = (int)users[i].Obj.GetNumber("userId");
                    rankdata.rank = i + 1;
                    if (users[i].Obj.ContainsKey("level"))
                    {
                        rankdata.level = (int)users[i].Obj.GetNumber("level");
                    }
                    // Score comes only from kill; unlike the level board there is no fallback to
                    // level.
                    if (users[i].Obj.ContainsKey("kill"))
                    {
                        rankdata.score = (int)users[i].Obj.GetNumber("kill");
                    }
					rankdata.headid = (int)users[i].Obj.GetNumber("icon");
                    rankdata.name = users[i].Obj.GetString("nickName");
                    rankdata.rankType = 1;


                    Singleton<UserDataManager>.Instance.setKillRankData(rankdata);

                    if (Singleton<UserDataManager>.Instance.getUserData(rankdata.userid) == null)
                    {
                        UserData userdata = new UserData();
                        userdata.UserId = rankdata.userid;
                        userdata.NickName = rankdata.name;
                        userdata.RankLevel = rankdata.level;
                        userdata.IconID = rankdata.headid;
                        Singleton<UserDataManager>.Instance.setUserData(userdata);
                    }
                }

                if (json.ContainsKey("userRank"))
                {
                    RankItemData userrankdata = new RankItemData();
                    UserData currentuser = Singleton<UserDataManager>.Instance.SelfData;
                    userrankdata.userid = Singleton<UserDataManager>.Instance.SelfID;
                    userrankdata.rank = (int)json.GetNumber("userRank");
					userrankdata.level = currentuser.RankLevel;
                    userrankdata.headid = currentuser.IconID;
                    userrankdata.name = currentuser.NickName;
                    userrankdata.rankType = 1;
                    Singleton<UserDataManager>.Instance.SelfKillRankData = userrankdata;
                }
                if (Singleton<UserDataManager>.Instance.SelfKillRankData == null)
                {
                    RankItemData userrankdata = new RankItemData();
                    UserData currentuser = Singleton<UserDataManager>.Instance.SelfData;
                    userrankdata.userid = Singleton<UserDataManager>.Instance.SelfID;
                    userrankdata.rank = -1;
                    userrankdata.level = currentuser.RankLevel;
                    userrankdata.headid = currentuser.IconID;
                    userrankdata.name = currentuser.NickName;
                    userrankdata.rankType = 1;
                    Singleton<UserDataManager>.Instance.SelfKillRankData = userrankdata;
                }
            }

            callback(result);
        });
    }

    /// <summary>
    /// Fetches per-statistic counts for a cached player and calls back with that UserData; if the
    /// player is not in the cache, the callback is never called.
    /// </summary>
    public void GetUserDetailData(int playerid, Action<UserData> callback)
    {
        GenericHTTPRequest request = new GenericHTTPRequest("rank/detail", "playerId", playerid);

        DoRequest(request, delegate (JSONObject json)
        {
            bool result = CheckResponse(json);
            if(result)
            {
                UserData user = Singleton<UserDataManager>.Instance.getUserData(playerid);
                if (user == null)
                    return;
			
                user.DetailData.Clear();
				if (user != null) {
					JSONArray statisticaArray = json.GetArray("statistics");
					// DetailData is replaced with a new dictionary that holds only the statistics
					// from this reply.
					user.DetailData = new Dictionary<string, int>();
					for (int i = 0; i < statisticaArray.Length; i++) {
						// Each statistics entry maps its id to its count; Dictionary.Add throws on
						// a repeated id.
						user.DetailData.Add(statisticaArray [i].Obj.GetString("id"), (int)statisticaArray [i].Obj.GetNumber("count"));
					}
				}
				
				// Marks that detail data has been loaded at least once for this player.
				user.InitDetailData = true;
            	if (callback != null) {
					callback(user);
				}
            }
        });
    }

    /// <summary>
    /// Reports a match result and calls back with the change in rank score the server applied.
    /// </summary>
    public void GameEndData(RankItemInGameData Rankdata,Action<int> callback)
	{
		Dictionary<string, JSONValue> attributes = new Dictionary<string, JSONValue> ();
		// The server gets a zero-based result index, so rank 1 is sent as 0.
		attributes.Add ("resultIndex", Rankdata.rank-1);
		attributes.Add ("totalKill", Rankdata.score);
		attributes.Add ("totalDeath", Rankdata.numOfDeath);
		
		GenericHTTPRequest request = new GenericHTTPRequest("balance", attributes);
		
		DoRequest(request, delegate (JSONObject json)
		          {
			bool result = CheckResponse(json);
			if(result)
			{
				int oldscore = Singleton<UserDataManager>.Instance.SelfData.RankScore;
				Singleton<UserDataManager>.Instance.SelfData.RankScore = (int)json.GetObject("rank").GetNumber("score");
				// The callback gets the difference, not the new total: an old score of 1000 and a
				// returned score of 1030 give 30.
				int newscore = Singleton<UserDataManager>.Instance.SelfData.RankScore-oldscore;
				if(callback!=null)
				{
					callback(newscore);
				}
			}
		});
    }

#region inner methods

    /// <summary>
    /// Common path for every request; without a custom handler, network errors reach
    /// DefaultNetworkError, which calls the callback with null.
    /// </summary>
    private void DoRequest(AbstractHTTPRequest request, Action<JSONObject> callback, Action<string, AbstractHTTPRequest> customNetworkErrorHandler = null)
	{
		SceneSingleton<HttpRequestDispatcher>.Instance.DispatchRequest(delegate (JSONObject json) {
			callback(json);
		}, request, customNetworkErrorHandler);
    }
    /* 请求游戏状态要用 */
    bool CheckResponseThenLoadGameState(JSONObject response, bool notify = false)
	{
		// Game state is loaded into GameManager only when the reply has no error.
		if(CheckResponse(response, notify))
		{
            GameManager.Instance.LoadDataFromJson(response);
			return true;
		}
		
		return false;
	}

    // 通用回应包检查（缺少网络状态）
    bool CheckResponse(JSONObject response, bool notify = false)
    {
        // A null reply, as delivered by DefaultNetworkError, is recorded with the code empty
        // response, which parseGameStartError maps to the caller's default error.
        if (response == null)
        {
            LastServerErrorCode = "empty response";
            LastServerErrorMessage = "empty response";
            if (notify) DefaultServerError();
            return false;
        }

		if(response.ContainsKey("error"))
		{
			string	errorCode;
			string	errorMessage;
			// The parsed code and message are used only when both exist; otherwise fixed
			// placeholder values are stored instead.
			if(ParseErrorFromResponse(response, out errorCode, out errorMessage))
			{
				LastServerErrorCode = errorCode;
				LastServerErrorMessage = errorMessage;
			}
			else
			{
				LastServerErrorCode = "unkonwn";
				LastServerErrorMessage = "unknown";
			}
			
			if(notify) DefaultServerError();
			
			return false;
		}

        return true;
    }

	/// <summary>
	/// Returns true only when error holds both code and message; code may already be set when
	/// message is missing, but the caller then ignores both.
	/// </summary>
	bool ParseErrorFromResponse(JSONObject response, out string code, out string message)
	{
		code = null;
		message = null;
		if(response.ContainsKey("error"))
		{
			JSONObject	error = response.GetObject("error");
			if(error.ContainsKey("code"))
			{
				code = error.GetString("code");
				
				if(error.ContainsKey("message"))
				{
					message = error.GetString("message");
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Logs the network error, then passes null to the response callback so the normal response
	/// path still runs and can report failure.
	/// </summary>
	void DefaultNetworkError(string error, AbstractHTTPRequest request, Action<JSONObject> callback)
	{
		DebugUtil.Error("sending request network error:"+error);
		if (callback != null)
			callback(null);
	}
	
	/// <summary>
	/// Logs the last server error code and message; called only when CheckResponse is given notify
	/// set to true.
	/// </summary>
	void DefaultServerError()
	{
		DebugUtil.Error("sending request server error code:"+LastServerErrorCode+"msg:"+LastServerErrorMessage);
	}

#endregion
}
