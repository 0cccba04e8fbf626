/*
 * Holds one wait-room network request with its parameters and before, success and failure
 * callbacks.
 */
using System.Collections.Generic;
using System;

public class ReqData
{
    public WAIT_ROOM_NETWORK eNetwork;
    public List<System.Object> listParam;

    public Action onBefore;
    public Action onSuccess;
    public Action onFailed;
}
