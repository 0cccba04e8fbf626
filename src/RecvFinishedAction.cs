// <summary>
// 패킷 응답 처리
// </summary>
public class RecvFinishedAction
{
    /// <summary>
    /// The packet type this response entry matches; the callbacks below run on success or on
    /// failure.
    /// </summary>
    public MB_TCP_MSG_TYPE msgType; // 패킷 응답
    public System.Action onSuccess; // 응답 성공 시
    public System.Action onFailed; // 응답 실패 시
    
}
