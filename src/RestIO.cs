using System;
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The game's REST client. Request sends "{serverUrl}/api/{controller}/{action}" (GET: the input as
/// JSON in "?input=", POST: as the JSON body) and hands the answer, read as T, or the error to each
/// callback in order, on the frame loop.
/// </summary>
public class RestIO : MonoBehaviour
{
    public enum RESTMethod
    {
        GET,
        POST
    }

    public static RestIO instance;

    public string serverUrl = "http://127.0.0.1:5080";
    public int userId;
    public GameLauncher.Platform platform;
    public string gcmID;
    public HubClient hubClient
    {
        get { return HubClient.instance; }
    }
    /// <summary>
    /// Shown while a request that displays the loader is running.
    /// </summary>
    public GameObject loader;

    private Token _token;
    private int _loading;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Request<T>(string controller, string action, object input, Action<object, Exception, object>[] callbacks, object userState = null, bool displayLoader = true, bool needToken = true, RESTMethod method = RESTMethod.POST)
    {
        StartCoroutine(Send<T>(controller, action, input, callbacks, userState, displayLoader, needToken, method));
    }

    private IEnumerator Send<T>(string controller, string action, object input, Action<object, Exception, object>[] callbacks, object userState, bool displayLoader, bool needToken, RESTMethod method)
    {
        string json = JsonConvert.SerializeObject(input);
        string url = serverUrl + "/api/" + controller + "/" + action;
        UnityWebRequest request = method == RESTMethod.GET
            ? NewRequest(url + "?input=" + Uri.EscapeDataString(json), "GET", null, null)
            : NewRequest(url, "POST", json, "application/json");
        if (needToken && _token != null)
        {
            request.SetRequestHeader("Authorization", "Bearer " + _token.access_token);
        }
        request.SetRequestHeader("UserId", userId.ToString());

        ShowLoader(displayLoader, 1);
        yield return request.SendWebRequest();
        ShowLoader(displayLoader, -1);

        Exception error = ReadError(request);
        object result = error == null ? JsonConvert.DeserializeObject<T>(request.downloadHandler.text) : null;
        request.Dispose();
        if (error != null)
        {
            Debug.LogWarning("RestIO " + controller + "/" + action + " : " + error.GetType().Name + " " + error.Message);
            if ((error as BaseException)?.codeError == 401)
            {
                // A remembered token that the server refuses is forgotten: the next sign-in asks.
                PlayerPrefs.DeleteKey("token");
            }
        }
        if (callbacks != null)
        {
            foreach (Action<object, Exception, object> callback in callbacks)
            {
                Call(callback, result, error, userState);
            }
        }
    }

    /// <summary>
    /// An empty email signs in again with the remembered token (PlayerPrefs "token") while it is
    /// valid, else with the remembered "email" (and, once, the "pwd" that an older version kept).
    /// The token is remembered, never the password.
    /// </summary>
    public IEnumerator GetToken(Action<object, Exception, object> callback, string email, string password = null)
    {
        if (string.IsNullOrEmpty(email))
        {
            email = PlayerPrefs.GetString("email");
            password = PlayerPrefs.GetString("pwd");
            PlayerPrefs.DeleteKey("pwd");
            _token = PlayerPrefs.HasKey("token") ? JsonConvert.DeserializeObject<Token>(PlayerPrefs.GetString("token")) : null;
            if (!NeedToken())
            {
                Call(callback, _token, null, null);
                yield break;
            }
        }
        string form = "grant_type=password&username=" + Uri.EscapeDataString(email ?? "") + "&password=" + Uri.EscapeDataString(password ?? "");
        UnityWebRequest request = NewRequest(serverUrl + "/token", "POST", form, "application/x-www-form-urlencoded");
        yield return request.SendWebRequest();

        Exception error = ReadError(request);
        if (error == null)
        {
            _token = JsonConvert.DeserializeObject<Token>(request.downloadHandler.text);
            _token.obtained = DateTime.UtcNow;
            PlayerPrefs.SetString("token", JsonConvert.SerializeObject(_token));
            PlayerPrefs.Save();
        }
        request.Dispose();
        Call(callback, error == null ? _token : null, error, null);
    }

    /// <summary>
    /// True when no token is held or it has expired.
    /// </summary>
    public bool NeedToken()
    {
        return _token == null || DateTime.UtcNow >= _token.obtained.AddSeconds(_token.expires_in);
    }

    private static UnityWebRequest NewRequest(string url, string method, string body, string contentType)
    {
        UnityWebRequest request = new UnityWebRequest(url, method);
        if (body != null)
        {
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
            request.SetRequestHeader("Content-Type", contentType);
        }
        request.downloadHandler = new DownloadHandlerBuffer();
        request.timeout = 30;
        return request;
    }

    /// <summary>
    /// No answer gives an InternetException; an error answer {"type","code","message"} gives the
    /// exception of its type (Auth and others: BaseException).
    /// </summary>
    private static Exception ReadError(UnityWebRequest request)
    {
        if (request.isNetworkError)
        {
            return new InternetException(request.error);
        }
        if (!request.isHttpError)
        {
            return null;
        }
        string text = request.downloadHandler.text;
        JObject body = text != null && text.TrimStart().StartsWith("{") ? JObject.Parse(text) : new JObject();
        string message = (string)body["message"] ?? request.error;
        int code = (int?)body["code"] ?? (int)request.responseCode;
        switch ((string)body["type"])
        {
            case "Exist": return new ExistException(message, code);
            case "NotExist": return new NotExistException(message, code);
            case "Doublon": return new DoublonException(message, code);
            case "SQL": return new SQLException(message, code);
            default: return new BaseException(message, code);
        }
    }

    private static void Call(Action<object, Exception, object> callback, object obj, Exception error, object userState)
    {
        if (callback == null)
        {
            return;
        }
        try
        {
            callback(obj, error, userState);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void ShowLoader(bool displayLoader, int change)
    {
        if (!displayLoader)
        {
            return;
        }
        _loading += change;
        if (loader != null)
        {
            loader.SetActive(_loading > 0);
        }
    }
}
