/*
 * Runs the credits popup: it starts its scroll view at a low offset, shows the player's name, then
 * auto-scrolls upward. Awake sets the start position, Start fills the name and launches a timed
 * reveal coroutine, and Update scrolls only after that coroutine clears isLogoTime. Dragging
 * pauses auto-scroll, and it resumes from wherever the user left it after one idle second.
 */
using System.Collections;
using UnityEngine;

public class PopUpCreadit : MBPopupLayer
{
    /// <summary>
    /// Auto-scroll speed in units per second, applied through Time.deltaTime.
    /// </summary>
    private float fSpeed = 50f;
    /// <summary>
    /// Seconds since the last drag; auto-scroll waits until this exceeds one second.
    /// </summary>
    private float fSwitchingTime;
    private bool isLogoTime = true;
    /// <summary>
    /// Set while dragging so the next auto-scroll step resyncs currentPos to where the drag left
    /// the view.
    /// </summary>
    private bool isSwitching;
    public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_Credit";
    [Header("[PopUpCreadit]")]
    public UILabel creaditPlayer;
    public GameObject objTwo;
    private Vector3 constraint = Vector3.zero;
    private Vector3 currentPos = Vector3.zero;
    public UIScrollView scrollView;
    public Animator character;

    private void Awake()
    {
        this.currentPos = new Vector3(0f, -1000f, 0f);
        SpringPanel.Begin(this.scrollView.gameObject, this.currentPos, 8f);
        this.character.enabled = false;
        this.isLogoTime = true;
        this.objTwo.SetActive(false);
    }

    public override void CloseStart()
    {
        base.CloseStart();
    }

    private IEnumerator GoScroll()
    {
        yield return new WaitForSeconds(1f);
        this.objTwo.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        this.character.enabled = true;
        this.isLogoTime = false;
    }

    protected override void Start()
    {
        MBUserInfo instance = MBUserInfo.Instance;
        MBFriendInfo friend = null;
        if ((LeaderBoardForKakao.FriendRanks != null) && (instance.socialInfo != null))
        {
            // Looks up the player's own entry in the friend ranking, matched by user ID.
            friend = LeaderBoardForKakao.FriendRanks.Find(rank => (rank.socialInfo != null) && (rank.socialInfo.UserID == instance.socialInfo.UserID));
        }
        if ((instance.socialInfo != null) && !string.IsNullOrEmpty(instance.socialInfo.NickName))
        {
            // The ranking nickname is preferred only when the player's own social nickname is
            // non-empty; every other case falls back to strNickname.
            if ((friend != null) && !string.IsNullOrEmpty(friend.socialInfo.NickName))
            {
                this.creaditPlayer.text = string.Format(MBText.credit_player, friend.socialInfo.NickName);
            }
            else
            {
                this.creaditPlayer.text = string.Format(MBText.credit_player, instance.strNickname);
            }
        }
        else
        {
            this.creaditPlayer.text = string.Format(MBText.credit_player, instance.strNickname);
        }
        base.Start();
        // Shows objTwo after 1 s, then 1.5 s later starts the animator and ends logo time, so
        // auto-scroll begins about 2.5 s after Start.
        base.StartCoroutine(this.GoScroll());
    }

    protected override void Update()
    {
        base.Update();
        if (this.isLogoTime)
        {
            return;
        }
        if (!this.scrollView.isDragging)
        {
            if (this.fSwitchingTime > 1f)
            {
                if (this.isSwitching)
                {
                    this.currentPos = this.scrollView.transform.localPosition;
                    this.isSwitching = false;
                }
                // Auto-scroll continues only while the constrain offset's y is zero or positive,
                // so it halts once that value goes negative.
                this.constraint = this.scrollView.panel.CalculateConstrainOffset((Vector2) this.scrollView.bounds.min, (Vector2) this.scrollView.bounds.max);
                if (this.constraint.y >= 0f)
                {
                    // At 60 fps, deltaTime is about 0.0167, so each frame adds roughly 0.83 units
                    // (50 × 0.0167).
                    this.currentPos += (Vector3.up * Time.deltaTime) * this.fSpeed;
                    SpringPanel.Begin(this.scrollView.gameObject, this.currentPos, 8f);
                }
            }
            this.fSwitchingTime += Time.deltaTime;
        }
        else
        {
            this.fSwitchingTime = 0f;
            this.isSwitching = true;
            // Turns off the spring so it does not fight the user's drag.
            this.scrollView.DisableSpring();
        }
    }
}
