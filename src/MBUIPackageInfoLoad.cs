/*
 * Loads a package banner prefab under this object and wires it to the MBUIPackageInfo on the same
 * object. The banner's first label becomes the countdown label, and clicking the banner starts the
 * package shop flow. Call LoadPackage before UpdateInfo, because UpdateInfo needs both the loaded
 * prefab and packageInfo. The parent grid is re-laid out whenever the banner appears or
 * disappears, and Update hides the whole object once the package times out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MBUIPackageInfo))]
public class MBUIPackageInfoLoad : MonoBehaviour
{
	private MBUIPackageInfo uiPackageInfo;

	private GameObject objPackageItem;						// 로드한 패키지용 게임오브젝트

	private UIGrid grid;

	/// <summary>
	/// Reads the package through the sibling MBUIPackageInfo, so the two components share one
	/// package reference.
	/// </summary>
	public MBPackageInfo packageInfo
	{
		get {
			if (null != this.uiPackageInfo)
				return this.uiPackageInfo.packageInfo;

			return null;
		}
	}

	void Awake()
	{
		this.uiPackageInfo = GetComponent<MBUIPackageInfo>();
		this.grid = GetComponentInParent<UIGrid>();
	}

	void Update()
	{
		if (null != this.packageInfo)
		{
			if (this.packageInfo.isTimeout)
			{
				gameObject.SetActive(false);
			}
		}
	}

	public void LoadPackage(MBPackageInfo packageInfo)
	{
		if(null != this.uiPackageInfo)
		{
			this.uiPackageInfo.packageInfo = packageInfo;
		}

		// A null package removes the loaded banner and re-sorts the grid, so the empty slot closes
		// up.
		if(null == packageInfo)
		{
			MBUtil.DestroyImmediateObject(objPackageItem);
			objPackageItem = null;

			// 삭제 정렬하기
			RepositionGrid();

			return;
		}

		// 로드한 패키지가 없으면 로드하자
		if(null == this.objPackageItem)
		{
			objPackageItem = MBUtil.LoadPrefabInitTransform(MBResConst.UI_COMMON_PATH + "Event_R_01", gameObject);
		}
	}


	public void UpdateInfo()
	{
		// 블럭 이벤트 상황에서는 보여지지 말아야 함
		if(false == this.packageInfo.canBuy)
		{
			gameObject.SetActive(false);
			
			RepositionGrid();

			return;
		}

		// 로드한 프리팹
		if(null == this.objPackageItem)
		{
			Debug.LogError("objPackageItem을 상성하지 못했습니다.");
			return;
		}

		MBUIBinder binder = this.objPackageItem.GetComponent<MBUIBinder>();
		if (null != binder)
		{
			if(null != this.uiPackageInfo)
			{
				// Redirects the countdown to the banner's own label, so MBUIPackageInfo's
				// per-second updates appear on the banner.
				this.uiPackageInfo.labelRemainTime = binder.GetUI<UILabel>(0);
			}
		}


		UIButton buttonOpen = this.objPackageItem.GetComponent<UIButton>();
		if(null != buttonOpen)
		{
			// EventDelegate.Set replaces the click list instead of appending to it, so repeated
			// UpdateInfo calls do not add duplicate handlers.
			EventDelegate.Set(buttonOpen.onClick, OnClickPackageShopOpen);
		}
		
		RepositionGrid();

		// 라벨 & 아이콘 갱신
		this.uiPackageInfo.UpdateInfo();
	}

	// 정렬하기
	void RepositionGrid()
	{
		if (null != this.grid)
			this.grid.repositionNow = true;
	}

	void OnClickPackageShopOpen()
	{
		if (null == this.packageInfo)
		{
			Debug.LogError("packageInfo를 설정해야 합니다.");
			return ;
		}

		StartCoroutine(PackageShopOpen());
	}

	/// <summary>
	/// Waits for the shop package event queue to finish, then refreshes the banner, which hides it
	/// if the package can no longer be bought.
	/// </summary>
	IEnumerator PackageShopOpen()
	{
		// 폐쇄성 높이기 위해서 코드를 외부에 따로 마련
		MBShopItem shopItem = MBUIPackageInfo.GetShopItem(this.packageInfo.id);
		yield return StartCoroutine(MBEventQueue.EventQueueShopPackage(this, shopItem));

		// update main view
		UpdateInfo();
	}
}
