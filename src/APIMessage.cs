/*
 * Sends one game-server command as a signed form POST from a Unity coroutine and turns the reply
 * into a parsed response object. The command name, the "|"-joined parameters and a uid|sid token
 * go into a JSON payload, and a SHA-1 hash is taken over that JSON plus the Destiny object's
 * hashKey. The caller must run SendMessage as a coroutine. The callback is invoked exactly once:
 * with the server text, or with a locally built failure reply when there is no network or the
 * reply is empty.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class APIMessage
{
    public enum MessageType { CreateAccount, Login, GetPosts, Post, RemovePost, Buy, FetchOrders, Search, CashOut, GetBalance, LBUpdate, LBFetch, LBSearch, CCUpdate, CCRestore, CCLastUpdate }
    public MessageType messageType;
    public string parameter;

    Destiny destiny;

    public APIResponse response;

    public APIMessage(MessageType type, params string[] parameters)
    {
        messageType = type;
        // Joins the parameters with "|", so ("a","b") becomes "a|b".
        parameter = string.Join("|", parameters);

        // A GameObject named "Destiny" with a Destiny component must exist when the message is
        // constructed, or this line throws.
        destiny = GameObject.Find("Destiny").GetComponent<Destiny>();
    }

    public static string api = "https://game-server.example/ah/auctionhouse.php";
    public IEnumerator SendMessage(Action<APIResponse> callback)
    {
        if (parameter == null)
        {
            Debug.LogError("Invalid APIMessage, required data is missing!");
        }

        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        if (Application.internetReachability == NetworkReachability.NotReachable) {
            // The offline check returns before any request is sent, so no network call is made.
            callback(new APIResponse("{\"status\":\"Failure\",\"code\":\"NoInternet\"}", messageType, parameter));
            yield break;
        }

        json.AddField("cmd", messageType.ToString());
        json.AddField("params", parameter);
        json.AddField("token", destiny.uid + "|" + destiny.sid);

        SHA1Managed sha1 = new SHA1Managed();
        UTF8Encoding enc = new UTF8Encoding();
        // The hash covers the same compact print(false) text that is posted as "payload", so both
        // must be produced the same way.
        byte[] bytes = sha1.ComputeHash(enc.GetBytes(json.print(false) + destiny.hashKey));
        // 20 SHA-1 bytes become 40 lowercase hex characters.
        string hash = BitConverter.ToString(bytes).Replace("-", string.Empty).ToLower();
        Debug.Log(hash);
        WWWForm payload = new WWWForm();

        Debug.Log("APIMessage Payload: " + messageType);
        payload.AddField("payload", json.print(false));
        payload.AddField("rnd", UnityEngine.Random.Range(0, 1000000).ToString());
        payload.AddField("hash", hash);


        WWW www = new WWW(api, payload);
        yield return www;

        string apirsp;
        
        apirsp = www.text;


        Debug.Log(apirsp);

        if (!string.IsNullOrEmpty(apirsp))
        {
            callback(new APIResponse(apirsp, messageType, parameter));
            
        }
        else
        {
            Debug.LogError("APIMessage Failed!");
            callback(new APIResponse("{\"status\":\"Failure\",\"code\":\"RequestFailed\"}", messageType, parameter));
        }
    }


}

/// <summary>
/// Parses a JSON reply. Its "code" and "status" keys are read directly and must be present. A
/// "payload" is also split on "|" into message.
/// </summary>
public class APIResponse
{

    public string JsonResponse;

    public bool error;

    private Dictionary<string,string> values;

    public string payload;
    public string code;
    public string[] message;

    public APIResponse(string response, APIMessage.MessageType type, string parameters)
    {
        Debug.Log("APIResponse: Reponse: " + response);
        values = new JSONObject(response, false).ToDictionary();
        JsonResponse = response;
        code = values["code"];
        if (values.ContainsKey("payload"))
        {
            // For example, "x|y" gives message ["x","y"]. Without a payload, message and payload
            // stay null.
            message = values["payload"].Split('|');
            payload = values["payload"];
        }

        // error is set only when status is exactly "Failure".
        if (values["status"] == "Failure") {
            error = true;
            Debug.Log("APIRESPONSE - Error: " + code + " JSONResponse: " + JsonResponse);
        }
    }

}
