using System;
using SimpleJSON;

/// <summary>
/// Result of one HTTP request. NetCall fills retcode and retdata from the server's answer; a
/// retcode of 1 (MB_NETWORK_HTTP_ERROR.SUCESS) is a success. onDone runs when the request calls
/// OnDone.
/// </summary>
public class NetResponse
{
    public int retcode;
    public JSONNode retdata;

    // Failure codes listed here get no generic error popup from NetCall; the caller handles them.
    public int[] ignoreRetcodes;

    public Action<NetResponse> onDone;

    public NetResponse()
    {
    }

    public NetResponse(Action<NetResponse> onDone)
    {
        this.onDone = onDone;
    }

    public bool isSuccess()
    {
        return retcode == (int)MB_NETWORK_HTTP_ERROR.SUCESS;
    }

    /// <summary>
    /// A retcode that MB_NETWORK_HTTP_ERROR names (success or one of its negative codes) is
    /// returned as itself; any other code is the server refusing the request.
    /// </summary>
    public MB_NETWORK_HTTP_ERROR errorCode()
    {
        if (retcode <= (int)MB_NETWORK_HTTP_ERROR.SUCESS && Enum.IsDefined(typeof(MB_NETWORK_HTTP_ERROR), retcode))
        {
            return (MB_NETWORK_HTTP_ERROR)retcode;
        }
        return MB_NETWORK_HTTP_ERROR.CONDITION_FAIL;
    }

    public void OnDone()
    {
        if (onDone != null)
        {
            onDone(this);
        }
    }
}
