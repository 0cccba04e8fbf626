public class WaitRoomRepurchase
{
    /// <summary>
    /// When true, the panel is already set up and repurchase skips extra handling.
    /// </summary>
    public bool IsSettingUI; // 재구매시 이판은 이미 처리되어서 추가처리 안함
    public byte byRepurchaseItem; // 재구매 아이템 이판 위치
}
