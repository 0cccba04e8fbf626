/*
 * Shows a floating money balloon for a chess piece and animates it in and out. Start caches the
 * child widgets and builds a hidden price-scroll panel, so it must run before any popup call.
 * SetPopup waits behind other pending balloons, styles the balloon by type, then grows it and
 * lifts it into place. After rentPopupUpSpeed plus rentPopupViewTime, CompletePopup runs: if
 * SetUserSkillBalloonText set a percent, it first rolls the amount from the base cost to the
 * adjusted price; otherwise it drops and shrinks the balloon straight away. Both paths end in
 * DestoryObj through iTween's oncomplete, and balloonPopupRefCnt is shared between queued shows
 * and completions.
 */
using System.Collections;
using UnityEngine;

public class MoneyBalloon : MonoBehaviour
{
	/// <summary>
	/// Base depth for the balloon's widgets, set at offsets +0 to +6: bank bonus lowest, then bg,
	/// money, title, ribbon and ribbon label on top.
	/// </summary>
	public int rentPopupDepth2 = 1000;
	/// <summary>
	/// Starting value for CompletePopup's price scroll. Only the double overload of BalloonPopup
	/// sets it, and DestoryObj resets it to 0.
	/// </summary>
	public double m_dCurrentRentCost;
	public float rentPopupUpSpeed = 0.1f;
	public float rentPopupViewTime = 1f;
	public int[] m_nSkillIndexArr = new int[3];
	/// <summary>
	/// Counts shows that are queued or still on screen. SetPopup increments it and each completion
	/// decrements it, which staggers overlapping calls.
	/// </summary>
	private int balloonPopupRefCnt;
	public float fScrollSpeed = 0.35f;
	public float fScaleDelay;
	public float fScaleTime = 0.2f;
	public float lastDelayTime = 1f;
	public GameObject m_objRentUserSkill;
	private MBChessMan m_owner;
	private GameObject m_objScrollViewPrice;
	private UISprite m_bg;
	private UILabel m_title;
	private UILabel m_bankbonus;
	private UILabel m_money;
	private UISprite m_bonus;
	private UILabel m_bonusLabel;
	private UILabel m_scrollPriceStart;
	private UILabel m_scrollPriceEnd;
	/// <summary>
	/// m_per, m_addMark and m_resultPrice come from SetUserSkillBalloonText. SetPopup clears m_per
	/// at once, but CompletePopup reads it later, so the skill text must be set after SetPopup and
	/// before completion.
	/// </summary>
	private int m_per;
	private int m_addMark;
	private double m_resultPrice;
	/// <summary>
	/// Handle to the price-scroll coroutine, stopped when a new popup starts.
	/// </summary>
	private Coroutine m_ani;

	private void Start()
	{
		this.m_bg = base.transform.Find("bg").GetComponent<UISprite>();
		this.m_title = base.transform.Find("title").GetComponent<UILabel>();
		this.m_bankbonus = base.transform.Find("bankBonus").GetComponent<UILabel>();
		this.m_money = base.transform.Find("money").GetComponent<UILabel>();
		this.m_bonus = base.transform.Find("Sprite_ribbon").GetComponent<UISprite>();
		this.m_bonusLabel = base.transform.Find("Sprite_ribbon/LabelBonus").GetComponent<UILabel>();
		// Hidden until a popup's delayed callback switches it on.
		base.gameObject.SetActive(false);
		this.m_objScrollViewPrice = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Rent_Price", base.gameObject, true, 1);
		this.m_objScrollViewPrice.name = "MoneyPopscrollView";
		this.m_objScrollViewPrice.GetComponent<UIPanel>().depth = 40;
		this.m_objScrollViewPrice.SetActive(false);
		this.m_scrollPriceStart = this.m_objScrollViewPrice.transform.Find("Grid/Price1").GetComponent<UILabel>();
		this.m_scrollPriceEnd = this.m_objScrollViewPrice.transform.Find("Grid/Price2").GetComponent<UILabel>();
	}

	/// <summary>
	/// Applies one sprite and one effect colour to the title, money and both scroll labels. The
	/// effect style goes to the money label only, so the title keeps the Outline set in SetPopup.
	/// </summary>
	private void SetBlueBG(UILabel.Effect effect)
	{
		this.m_bg.spriteName = "balloon_B";
		this.m_title.effectColor = new Color(0f, 0.4117647f, 0.69803923f, 1f);
		this.m_money.effectStyle = effect;
		this.m_money.effectColor = new Color(0f, 0.4117647f, 0.69803923f, 1f);
		this.m_scrollPriceStart.effectColor = new Color(0f, 0.4117647f, 0.69803923f, 1f);
		this.m_scrollPriceEnd.effectColor = new Color(0f, 0.4117647f, 0.69803923f, 1f);
	}

	public void BalloonPopup(string title, double money, Vector3 position, MB_MINIBALLOONTYPE eType, MBChessMan owner)
	{
		// Keeps the numeric cost for the scroll, while the formatted text is what is shown.
		this.m_dCurrentRentCost = money;
		this.SetPopup(title, MBUtil.GetMoneyStringTwoLayer(money, false), position, eType, owner);
	}

	/// <summary>
	/// Runs only when started as a coroutine, and does not set m_dCurrentRentCost, so a skill
	/// scroll begins from whatever value is left there.
	/// </summary>
	public IEnumerator BalloonPopup(string title, string money, Vector3 position, MB_MINIBALLOONTYPE eType, MBChessMan owner, float delay = 0f)
	{
		yield return new WaitForSeconds(delay);
		this.SetPopup(title, money, position, eType, owner);
		yield break;
	}

	public void SetPopup(string title, string money, Vector3 position, MB_MINIBALLOONTYPE eType, MBChessMan owner)
	{
		// Hides the ribbon for this show; SetUserSkillBalloonText turns it back on.
		this.m_bonus.gameObject.SetActive(false);

		this.m_per = 0;
		this.m_owner = owner;
		if (this.m_ani != null)
		{
			base.StopCoroutine(this.m_ani);
		}
		float delay = 0.01f;
		// Each pending balloon adds one full show length. With the defaults (0.1 + 1 + 1.5) that
		// is 2.6 s, so with two pending the third waits 5.2 s; with none it waits 0.01 s.
		if (this.balloonPopupRefCnt > 0)
		{
			delay = (this.rentPopupUpSpeed + this.rentPopupViewTime + 1.5f) * (float)this.balloonPopupRefCnt;
		}
		this.balloonPopupRefCnt++;
		MBGlobal.Instance().DelayFunc(delay, delegate
		{
			this.m_bg.gameObject.SetActive(true);
			this.m_title.gameObject.SetActive(true);
			this.m_money.gameObject.SetActive(true);
			this.m_objScrollViewPrice.SetActive(false);
			base.gameObject.SetActive(true);
			int rentPopupDepth = this.rentPopupDepth2;
			this.m_bankbonus.gameObject.SetActive(false);
			this.m_title.effectStyle = UILabel.Effect.Outline;
			// Types not listed here keep the sprite and colours from the previous show.
			switch (eType)
			{
			case MB_MINIBALLOONTYPE.TRANSFER:
			case MB_MINIBALLOONTYPE.CASH:
			case MB_MINIBALLOONTYPE.TAXADD:
			case MB_MINIBALLOONTYPE.TAKEOVER:
			case MB_MINIBALLOONTYPE.OUTPRISON:
				this.m_bg.spriteName = "balloon_R";
				this.m_title.effectColor = new Color(0.73333335f, 0.07450981f, 0f, 1f);
				this.m_money.effectStyle = UILabel.Effect.Outline;
				this.m_money.effectColor = new Color(0.73333335f, 0.07450981f, 0f, 1f);
				this.m_scrollPriceStart.effectColor = new Color(0.73333335f, 0.07450981f, 0f, 1f);
				this.m_scrollPriceEnd.effectColor = new Color(0.73333335f, 0.07450981f, 0f, 1f);
				break;
			// In non-competition mode the inner IsCompetition check is always false, so the bonus
			// always comes from GetbankPriceMoney. The bonus line appears only when that bonus is
			// positive and the owner, or a teammate in TEAM play, owns the bank.
			case MB_MINIBALLOONTYPE.SALALY:
				if (!MBGlobal.Instance().IsCompetition)
				{
					this.SetBlueBG(UILabel.Effect.Outline);
					MBLand bank = MBLandManager.Instance().GetBank();
					if (!MBGlobal.Instance().IsCompetition)
					{
						MBPopupManager.Instance().m_dSalaryBonus = MBUtil.GetbankPriceMoney();
					}
					else
					{
						MBPopupManager.Instance().m_dSalaryBonus = MBEventLand.Instance().GetComBankPrice();
					}
					if (MBPopupManager.Instance().m_dSalaryBonus > 0.0)
					{
						bool flag = false;
						if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
						{
							if (MBUtil.IsSameTeam(this.m_owner.e_Order, bank.e_Owner))
							{
								flag = true;
							}
						}
						else if (this.m_owner.e_Order == bank.e_Owner)
						{
							flag = true;
						}
						if (flag)
						{
							string text = MBText.bank_bonus_text;
							this.m_bankbonus.text = text + MBUtil.GetMoneyStringTwoLayer(MBPopupManager.Instance().m_dSalaryBonus, false);
							this.m_bankbonus.gameObject.SetActive(true);
						}
					}
				}
				else if (this.m_owner.m_dOtherSalay > 0.0)
				{
					if (this.m_bg != null)
					{
						this.m_bg.gameObject.SetActive(false);
					}
					if (this.m_title != null)
					{
						this.m_title.gameObject.SetActive(false);
					}
					if (this.m_money != null)
					{
						this.m_money.gameObject.SetActive(false);
					}
					this.m_bankbonus.text = MBText.ingame_country_bonus_lost;
					this.m_bankbonus.gameObject.SetActive(true);
				}
				else
				{
					this.SetBlueBG(UILabel.Effect.Outline);
					if (this.m_bg != null)
					{
						this.m_bg.gameObject.SetActive(true);
					}
					if (this.m_title != null)
					{
						this.m_title.gameObject.SetActive(true);
					}
					if (this.m_money != null)
					{
						this.m_money.gameObject.SetActive(true);
					}
					this.m_bankbonus.gameObject.SetActive(false);
				}
				break;
			case MB_MINIBALLOONTYPE.REFUNDTAX:
			case MB_MINIBALLOONTYPE.SLOTCASH:
				this.SetBlueBG(UILabel.Effect.Outline);
				break;
			case MB_MINIBALLOONTYPE.DOUBLE:
				this.SetBlueBG(UILabel.Effect.None);
				break;
			}
			Vector3 vector = position;
			base.transform.localPosition = new Vector3(vector.x, vector.y, 1f);
			this.m_title.text = title;
			this.m_money.text = money;
			MBWidgetUtil.SetDepth(this.m_bankbonus.gameObject, rentPopupDepth);
			MBWidgetUtil.SetDepth(this.m_bg.gameObject, rentPopupDepth + 1);
			MBWidgetUtil.SetDepth(this.m_money.gameObject, rentPopupDepth + 3);
			MBWidgetUtil.SetDepth(this.m_title.gameObject, rentPopupDepth + 4);
			MBWidgetUtil.SetDepth(this.m_bonus.gameObject, rentPopupDepth + 5);
			MBWidgetUtil.SetDepth(this.m_bonusLabel.gameObject, rentPopupDepth + 6);
			// The target is 190 units above the start, capped at POPUP_MAXHEIGHT - 80. For
			// example, a start at y = 100 aims for 290; with a max height of 300, the target
			// becomes 220.
			vector = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y + 190f, base.transform.localPosition.z);
			// Starts at zero scale so ScaleTo grows it to 0.85.
			base.transform.localScale = Vector3.zero;
			vector = new Vector3(vector.x, Mathf.Min(vector.y, MBConst.POPUP_MAXHEIGHT - 80f), vector.z);
			// A travelling piece gets no move tween: the balloon jumps straight to the target, or
			// to fixed spots for TRANSFER and TAXADD.
			if (this.m_owner.e_ChessManState == MB_CHESSMAN_STATE.TRAVEL)
			{
				iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
				{
					"scale",
					new Vector3(0.85f, 0.85f, 0.85f),
					"time",
					this.rentPopupUpSpeed,
					"islocal",
					true
				}));
				if (eType == MB_MINIBALLOONTYPE.TRANSFER)
				{
					vector = new Vector3(5f, -370f, 1f);
				}
				if (eType == MB_MINIBALLOONTYPE.TAXADD)
				{
					vector = new Vector3(727f, 17f, 1f);
				}
				base.gameObject.transform.localPosition = vector;
			}
			else
			{
				iTween.MoveTo(base.gameObject, iTween.Hash(new object[]
				{
					"position",
					vector,
					"islocal",
					true,
					"easetype",
					iTween.EaseType.easeInOutSine,
					"time",
					this.rentPopupUpSpeed
				}));
				iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
				{
					"scale",
					new Vector3(0.85f, 0.85f, 0.85f),
					"time",
					this.rentPopupUpSpeed,
					"islocal",
					true
				}));
			}
			// With the defaults, completion comes 1.1 s after the balloon appears.
			MBGlobal.Instance().DelayFunc(this.rentPopupUpSpeed + this.rentPopupViewTime, delegate
			{
				this.balloonPopupRefCnt--;
				this.CompletePopup(eType);
			});
		});
	}

	public void SetUserSkillBalloonText(int nSkillPer, bool isAdd, double _resultPrice = 0.0)
	{
		// A zero percent leaves the ribbon hidden and m_per at 0, so completion takes the plain
		// exit path.
		if (nSkillPer == 0)
		{
			return;
		}
		this.m_bonus.gameObject.SetActive(true);

		this.m_per = nSkillPer;
		// Sign multiplier: +1 adds to the cost and -1 takes away from it.
		this.m_addMark = ((!isAdd) ? -1 : 1);
		this.m_bonusLabel.text = string.Format("{0}% {1}", nSkillPer, (!isAdd) ? "할인" : "보너스");
		// Stores _resultPrice as given; a value of 0 means the price is worked out from the
		// percent.
		this.m_resultPrice = ((_resultPrice == 0.0) ? 0.0 : _resultPrice);
	}

	public void CompletePopup(MB_MINIBALLOONTYPE eType)
	{
		if (this.m_per != 0)
		{
			double num = this.m_dCurrentRentCost;
			// Example: cost 1000 with 20 percent gives 1000 - 200 = 800 when isAdd is false, or
			// 1200 when it is true.
			double num2 = num + this.m_dCurrentRentCost * 0.01 * (double)this.m_per * (double)this.m_addMark;
			// A nonzero explicit result price overrides the computed one.
			num2 = ((this.m_resultPrice == 0.0) ? num2 : this.m_resultPrice);
			Vector3 vPos = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y - 10f, base.transform.localPosition.z);
			this.m_objScrollViewPrice.transform.localPosition = new Vector3(0f, -20f, 0f);
			this.m_objScrollViewPrice.SetActive(true);
			this.m_money.gameObject.SetActive(false);
			base.gameObject.SetActive(true);
			// The coroutine scrolls the panel from num to num2. Its callback restores the money
			// label, hides the panel, then drops the balloon 150 units while shrinking it to zero,
			// and the move's oncomplete calls DestoryObj with the balloon.
			this.m_ani = base.StartCoroutine(MBUtil.StartBalloonRentPrice(this.m_money, this.m_objScrollViewPrice.transform.gameObject, num, num2, this.fScrollSpeed, this.fScaleDelay, this.fScaleTime, this.lastDelayTime, delegate
			{
				this.m_money.gameObject.SetActive(true);
				this.m_objScrollViewPrice.SetActive(false);
				vPos = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y - 150f, 1f);
				iTween.MoveTo(base.gameObject, iTween.Hash(new object[]
				{
					"position",
					vPos,
					"islocal",
					true,
					"oncompletetarget",
					base.gameObject,
					"oncomplete",
					"DestoryObj",
					"oncompleteparams",
					base.gameObject,
					"easetype",
					iTween.EaseType.linear,
					"time",
					this.rentPopupUpSpeed
				}));
				iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
				{
					"easetype",
					iTween.EaseType.linear,
					"scale",
					Vector3.zero,
					"time",
					this.rentPopupUpSpeed
				}));
				// The optional skill object follows the same drop and shrink.
				if (this.m_objRentUserSkill != null)
				{
					iTween.ScaleTo(this.m_objRentUserSkill, iTween.Hash(new object[]
					{
						"scale",
						Vector3.zero,
						"easetype",
						iTween.EaseType.linear,
						"time",
						this.rentPopupUpSpeed
					}));
					iTween.MoveTo(this.m_objRentUserSkill, iTween.Hash(new object[]
					{
						"position",
						vPos,
						"islocal",
						true,
						"easetype",
						iTween.EaseType.linear,
						"time",
						this.rentPopupUpSpeed
					}));
				}
			}));
		}
		else
		{
			// TAKEOVER balloons stay one extra second before leaving.
			float delay = (eType != MB_MINIBALLOONTYPE.TAKEOVER) ? 0f : 1f;
			MBGlobal.Instance().DelayFunc(delay, delegate
			{
				Vector3 vector = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y - 150f, 1f);
				iTween.MoveTo(base.gameObject, iTween.Hash(new object[]
				{
					"position",
					vector,
					"islocal",
					true,
					"oncompletetarget",
					base.gameObject,
					"oncomplete",
					"DestoryObj",
					"oncompleteparams",
					base.gameObject,
					"easetype",
					iTween.EaseType.linear,
					"time",
					this.rentPopupUpSpeed
				}));
				iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]
				{
					"easetype",
					iTween.EaseType.linear,
					"scale",
					Vector3.zero,
					"time",
					this.rentPopupUpSpeed
				}));
			});
		}
		// num2 is already computed, so clearing the override here does not affect the running
		// scroll, and the next popup starts without one.
		this.m_resultPrice = 0.0;
	}

	/// <summary>
	/// iTween calls this with the balloon itself, which is only deactivated so it can be reused.
	/// The skill object is destroyed, and the skill indexes and cost are reset for the next show.
	/// </summary>
	public void DestoryObj(GameObject rentCostPopupObj = null)
	{
		if (rentCostPopupObj == null)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			rentCostPopupObj.SetActive(false);
		}
		MBUtil.DestroyObject(this.m_objRentUserSkill);
		this.m_nSkillIndexArr[0] = 0;
		this.m_nSkillIndexArr[1] = 0;
		this.m_nSkillIndexArr[2] = 0;
		this.m_dCurrentRentCost = 0.0;
	}
}
