using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 오브젝트와 리소스.
/// Loading prefabs, textures, texts and sounds, and the small GameObject helpers (parents,
/// layers, labels, tweens, animator times).
/// A resource path is tried in Resources first; when it is not there, its last folder names the
/// asset bundle and its file name the asset, as MBResMng.LoadRes does.
/// </summary>
public static partial class MBUtil
{
	// 카드 프리팹 분류 (도감 모델 카드)
	public enum BuildingCategory
	{
		Buy_0 = 0,
	}

	// 카드 등급 (MB_CARD_GRADE 값)
	public enum BuildingGrade
	{
		GRADE_6 = (int)MB_CARD_GRADE.LV_6,
	}

	#region Resource

	// "Folder/Bundle/Asset" -> bundle "Bundle", asset "Asset"
	static bool SplitBundlePath(string strPath, out string strBundleName, out string strAssetName)
	{
		strBundleName = null;
		strAssetName = null;

		string[] arr = strPath.Split('/');
		if (arr.Length < 2)
			return false;

		strBundleName = arr[arr.Length - 2];
		strAssetName = arr[arr.Length - 1];
		return true;
	}

	static UnityEngine.Object LoadResource(string strPath, Type type)
	{
		if (string.IsNullOrEmpty(strPath))
			return null;

		UnityEngine.Object res = Resources.Load(strPath, type);
		if (res == null)
		{
			string strBundleName;
			string strAssetName;
			if (SplitBundlePath(strPath, out strBundleName, out strAssetName))
			{
				res = AssetBundleManager.Instance.LoadAsset(strBundleName, strAssetName, type);
			}
		}

		if (res == null)
		{
			Debug.LogError("[MBUtil] Load Fail... " + strPath);
		}
		return res;
	}

	// 번들에서 먼저 찾고 없으면 Resources 의 "번들/에셋" 경로에서 찾는다.
	static UnityEngine.Object LoadBundleOrPath(string strBundleName, string strAssetName, Type type)
	{
		UnityEngine.Object res = null;
		if (string.IsNullOrEmpty(strBundleName) == false)
		{
			res = AssetBundleManager.Instance.LoadAsset(strBundleName, strAssetName, type);
			if (res == null)
			{
				res = Resources.Load(strBundleName + "/" + strAssetName, type);
			}
		}
		else
		{
			res = Resources.Load(strAssetName, type);
		}
		return res;
	}

	public static TextAsset LoadTextAssetBundleOrPath(string strBundleName, string strAssetName)
	{
		return LoadBundleOrPath(strBundleName, strAssetName, typeof(TextAsset)) as TextAsset;
	}

	public static AudioClip LoadSoundBundleOrPath(string strBundleName, string strName)
	{
		return LoadBundleOrPath(strBundleName, strName, typeof(AudioClip)) as AudioClip;
	}

	public static Texture LoadTexture(string strPath)
	{
		return LoadResource(strPath, typeof(Texture)) as Texture;
	}

	/// <summary>
	/// Puts a card image on a texture: from the given sprite bundle, or from a Resources path
	/// ("card/gold") when the bundle name is empty.
	/// </summary>
	public static void LoadCardImgTextureBundleOrPath(UITexture texture, string strImgName, string strBundleName)
	{
		if (texture == null || string.IsNullOrEmpty(strImgName))
			return;

		Texture tex = LoadBundleOrPath(strBundleName, strImgName, typeof(Texture)) as Texture;
		if (tex != null)
		{
			texture.mainTexture = tex;
		}
	}

	#endregion

	#region Prefab

	/// <summary>
	/// Loads and instantiates a prefab under objParent, keeping the local position, rotation and
	/// scale the prefab was made with.
	/// bParentLayer : the new object and its children take the parent's layer.
	/// nDepth : the panels of the new object are raised nDepth above the panel it sits in.
	/// Returns null when the prefab is not found.
	/// </summary>
	public static GameObject LoadPrefabOrigTransform(string strPath, GameObject objParent = null, bool bParentLayer = true, int nDepth = 0)
	{
		GameObject obj = InstantiatePrefab(strPath);
		if (obj == null)
			return null;

		AttachToParent(obj, objParent, false, true, bParentLayer, nDepth);
		return obj;
	}

	// 이름을 붙여서 로드
	public static GameObject LoadPrefabOrigTransform(string strPath, GameObject objParent, string strName, bool bParentLayer)
	{
		GameObject obj = LoadPrefabOrigTransform(strPath, objParent, bParentLayer);
		if (obj != null && string.IsNullOrEmpty(strName) == false)
		{
			obj.name = strName;
		}
		return obj;
	}

	/// <summary>
	/// Loads and instantiates a prefab under objParent at local zero position, no rotation and
	/// unit scale (bKeepScale keeps the prefab's own scale). bActive sets the new object active or
	/// not; bParentLayer and nDepth as in LoadPrefabOrigTransform.
	/// </summary>
	public static GameObject LoadPrefabInitTransform(string strPath, GameObject objParent, bool bParentLayer = true, bool bKeepScale = false, bool bActive = true, int nDepth = 0)
	{
		GameObject obj = InstantiatePrefab(strPath);
		if (obj == null)
			return null;

		AttachToParent(obj, objParent, true, bKeepScale, bParentLayer, nDepth);
		obj.SetActive(bActive);
		return obj;
	}

	public static GameObject LoadPrefabInitTransform(string strPath, GameObject objParent, int nDepth)
	{
		return LoadPrefabInitTransform(strPath, objParent, true, false, true, nDepth);
	}

	/// <summary>
	/// Coroutine form: the prefab comes from Resources, or is read from its asset bundle over
	/// frames. onLoad gets the new object, or null when nothing was found. coroutineRoot runs the
	/// bundle read when given.
	/// </summary>
	public static IEnumerator LoadPrefabAsync(string strPath, GameObject objParent, bool bParentLayer, int nDepth, Action<GameObject> onLoad, MonoBehaviour coroutineRoot = null)
	{
		UnityEngine.Object prefab = null;
		if (string.IsNullOrEmpty(strPath) == false)
		{
			prefab = Resources.Load(strPath, typeof(GameObject));

			string strBundleName;
			string strAssetName;
			if (prefab == null && SplitBundlePath(strPath, out strBundleName, out strAssetName))
			{
				IEnumerator load = AssetBundleManager.Instance.LoadAssetAsync(strBundleName, strAssetName, typeof(GameObject), (res) => { prefab = res; });
				if (coroutineRoot != null)
					yield return coroutineRoot.StartCoroutine(load);
				else
					yield return load;
			}
		}

		GameObject obj = null;
		if (prefab != null)
		{
			obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
			if (obj != null)
			{
				AttachToParent(obj, objParent, false, true, bParentLayer, nDepth);
			}
		}
		else
		{
			Debug.LogError("[MBUtil] LoadPrefabAsync Fail... " + strPath);
		}

		if (onLoad != null)
			onLoad(obj);
	}

	static GameObject InstantiatePrefab(string strPath)
	{
		UnityEngine.Object prefab = LoadResource(strPath, typeof(GameObject));
		if (prefab == null)
			return null;

		return UnityEngine.Object.Instantiate(prefab) as GameObject;
	}

	static void AttachToParent(GameObject obj, GameObject objParent, bool bInitTransform, bool bKeepScale, bool bParentLayer, int nDepth)
	{
		Vector3 vPos = obj.transform.localPosition;
		Quaternion qRot = obj.transform.localRotation;
		Vector3 vScale = obj.transform.localScale;

		if (objParent != null)
		{
			obj.transform.parent = objParent.transform;
			if (bParentLayer)
			{
				SetLayerIncludeChild(obj, objParent.layer);
			}
		}

		if (bInitTransform)
		{
			vPos = Vector3.zero;
			qRot = Quaternion.identity;
			if (bKeepScale == false)
				vScale = Vector3.one;
		}

		obj.transform.localPosition = vPos;
		obj.transform.localRotation = qRot;
		obj.transform.localScale = vScale;

		if (nDepth > 0)
		{
			int nBaseDepth = 0;
			if (objParent != null)
			{
				UIPanel parentPanel = objParent.GetComponentInParent<UIPanel>();
				if (parentPanel != null)
					nBaseDepth = parentPanel.depth;
			}

			UIPanel[] panels = obj.GetComponentsInChildren<UIPanel>(true);
			for (int i = 0; i < panels.Length; i++)
			{
				panels[i].depth += nBaseDepth + nDepth;
			}
		}
	}

	/// <summary>
	/// Loads a card frame prefab (named after its frame component, e.g. "MBCardFrame2") under
	/// objParent. Every card frame carries MBCardFrame2; the frame component T is made sure of.
	/// </summary>
	public static GameObject LoadCardPrefab<T>(GameObject objParent, bool bParentLayer = true, int nDepth = 0, int nLayer = 0) where T : Component
	{
		GameObject obj = LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + typeof(T).Name, objParent, bParentLayer, false, true, nDepth);
		if (obj == null)
			return null;

		if (obj.GetComponent<MBCardFrame2>() == null && typeof(MBCardFrame2).IsAssignableFrom(typeof(T)) == false)
			obj.AddComponent<MBCardFrame2>();
		if (obj.GetComponent<T>() == null)
			obj.AddComponent<T>();

		if (nLayer > 0)
			SetLayerIncludeChild(obj, nLayer);

		return obj;
	}

	// 도감용 : 분류의 프레임(Buy_0 은 구매 카드 기본 프레임)에 등급 프레임 이미지를 입힌다.
	public static GameObject LoadCardPrefab<T>(GameObject objParent, bool bParentLayer, BuildingCategory eCategory, BuildingGrade eGrade) where T : Component
	{
		GameObject obj = LoadCardPrefab<T>(objParent, bParentLayer);
		if (obj != null)
		{
			obj.GetComponent<MBCardFrame2>().SetFrameImage((MB_CARD_GRADE)(int)eGrade);
		}
		return obj;
	}

	/// <summary>
	/// Loads a character model (chessman bundle of the model, animation file as asset) under
	/// objParent and hands its MBChessMan to onLoad.
	/// </summary>
	public static IEnumerator LoadChessmanObject(MBCharacterData characterData, GameObject objParent, Action<MBChessMan> onLoad, bool bParentLayer = true)
	{
		if (characterData == null)
			yield break;

		string strPath = string.Format(MBResConst.chessman, characterData.m_strModel.ToLower()) + "/" + characterData.m_strAniFile;
		yield return LoadPrefabAsync(strPath, objParent, bParentLayer, 2, (go) =>
		{
			if (go == null)
				return;

			MBChessMan chessMan = go.GetComponent<MBChessMan>();
			if (chessMan == null)
				chessMan = go.AddComponent<MBChessMan>();

			if (onLoad != null)
				onLoad(chessMan);
		});
	}

	/// <summary>
	/// A skill or mission object on a land: at the parent's origin, pushed to fPosZ and given the
	/// land's scale.
	/// </summary>
	public static GameObject LoadBuildingSkillObject(string strPath, GameObject objParent, float fPosZ, Vector3 vScale)
	{
		GameObject obj = LoadPrefabInitTransform(strPath, objParent);
		if (obj == null)
			return null;

		obj.transform.localPosition = new Vector3(0f, 0f, fPosZ);
		obj.transform.localScale = vScale;
		return obj;
	}

	/// <summary>
	/// The effect of a played card over objParent: the select effect for landmark, bonus and super
	/// cards, the plain card effect for the others. The put-card sound plays on one's own turn.
	/// </summary>
	public static GameObject LoadCardEffect(MBInfoCard infoCard, GameObject objParent, bool bMyTurn)
	{
		if (infoCard == null || objParent == null)
			return null;

		string strEffect = "/Card_Effect01";
		if (IsLandMarkCard(infoCard.m_nId) || IsBonusANDSuperCard(infoCard))
			strEffect = "/CardSelectEffect";

		GameObject obj = LoadPrefabOrigTransform(MBResConst.effects_common + strEffect, objParent, true, 1);

		if (bMyTurn)
			MBSoundManager.Instance().PlayOneShot("put_card", 1.0f);

		return obj;
	}

	// 대상 오브젝트 위치에 이펙트 생성 (대상의 부모 아래)
	public static GameObject LoadResourcesTargetPosition(string strPath, GameObject objTarget, int nDepth)
	{
		if (objTarget == null)
			return null;

		GameObject objParent = objTarget.transform.parent != null ? objTarget.transform.parent.gameObject : null;
		GameObject obj = LoadPrefabOrigTransform(strPath, objParent, true, nDepth);
		if (obj != null)
		{
			obj.transform.position = objTarget.transform.position;
		}
		return obj;
	}

	// 복사본을 만들어 부모 아래 같은 로컬 위치에 켜 둔다 (모델은 꺼져 있어도 된다).
	public static GameObject CopyObj(GameObject objModel, Transform parent)
	{
		if (objModel == null)
			return null;

		GameObject obj = UnityEngine.Object.Instantiate(objModel);
		obj.SetActive(true);
		obj.name = objModel.name;
		obj.transform.parent = parent;
		obj.transform.localPosition = objModel.transform.localPosition;
		obj.transform.localRotation = objModel.transform.localRotation;
		obj.transform.localScale = objModel.transform.localScale;
		return obj;
	}

	#endregion

	#region GameObject

	public static void DestroyObject(GameObject obj)
	{
		if (obj != null)
			UnityEngine.Object.Destroy(obj);
	}

	public static void DestroyImmediateObject(GameObject obj)
	{
		if (obj != null)
			UnityEngine.Object.DestroyImmediate(obj);
	}

	public static T GetComponent<T>(GameObject obj) where T : Component
	{
		if (obj == null)
			return null;

		return obj.GetComponent<T>();
	}

	/// <summary>
	/// Moves objChild under objParent; its place in the world stays. bParentLayer gives the child
	/// and its children the parent's layer (a tile lifted to the highlight board takes that
	/// board's camera).
	/// </summary>
	public static void ChangeParent(GameObject objParent, GameObject objChild, bool bParentLayer = false)
	{
		if (objParent == null || objChild == null)
			return;

		objChild.transform.parent = objParent.transform;
		if (bParentLayer)
		{
			SetLayerIncludeChild(objChild, objParent.layer);
		}
	}

	// 자식 포함 레이어 변경 (obj.SetLayerIncludeChild(n) 으로도 쓴다)
	public static void SetLayerIncludeChild(this GameObject obj, int nLayer)
	{
		SetLayerIncludeChild(obj, nLayer, int.MaxValue);
	}

	// nMaxDepth 단계 아래 자식까지만
	public static void SetLayerIncludeChild(GameObject obj, int nLayer, int nMaxDepth)
	{
		if (obj == null)
			return;

		obj.layer = nLayer;
		if (nMaxDepth <= 0)
			return;

		for (int i = 0; i < obj.transform.childCount; ++i)
		{
			SetLayerIncludeChild(obj.transform.GetChild(i).gameObject, nLayer, nMaxDepth - 1);
		}
	}

	// 이름으로 자식 찾기 (비활성, 손자 포함)
	public static GameObject GetChildByName(GameObject obj, string strName)
	{
		if (obj == null)
			return null;

		for (int i = 0; i < obj.transform.childCount; ++i)
		{
			GameObject child = obj.transform.GetChild(i).gameObject;
			if (child.name == strName)
				return child;

			GameObject found = GetChildByName(child, strName);
			if (found != null)
				return found;
		}
		return null;
	}

	// 부모 기준으로 초기화 : 부모의 레이어, 로컬 원점
	public static void InitParentDependencyGameObject(GameObject objParent, ref GameObject obj)
	{
		if (obj == null)
			obj = new GameObject();

		if (objParent != null)
		{
			if (obj.transform.parent != objParent.transform)
				obj.transform.parent = objParent.transform;
			obj.layer = objParent.layer;
		}
		InitGameObject(ref obj);
	}

	// 로컬 원점, 회전 없음, 크기 1
	public static void InitGameObject(ref GameObject obj)
	{
		if (obj == null)
			obj = new GameObject();

		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
	}

	// 위젯 색 (obj.SetColor(c) 로도 쓴다)
	public static void SetColor(this GameObject obj, Color color)
	{
		if (obj == null)
			return;

		UIWidget widget = obj.GetComponent<UIWidget>();
		if (widget != null)
			widget.color = color;
	}

	// 위젯 색, 위젯이 없으면 흰색
	public static Color GetColor(this GameObject obj)
	{
		if (obj == null)
			return Color.white;

		UIWidget widget = obj.GetComponent<UIWidget>();
		return widget != null ? widget.color : Color.white;
	}

	// 0~255 값으로 색 만들기
	public static Color ColorBy256(float r, float g, float b, float a = 255f)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	public static void SetButtonState(UIButton button, UIButtonColor.State state)
	{
		if (button == null)
			return;

		button.isEnabled = state != UIButtonColor.State.Disabled;
		button.SetState(state, true);
	}

	// 오브젝트 아래 트윈 전부 멈춤/재생
	public static void SetTweenPlay(GameObject obj, bool bPlay)
	{
		if (obj == null)
			return;

		UITweener[] tweens = obj.GetComponentsInChildren<UITweener>(true);
		for (int i = 0; i < tweens.Length; i++)
		{
			tweens[i].enabled = bPlay;
		}
	}

	/// <summary>
	/// Length in seconds of a clip of the animator's controller; fDefault when there is no such
	/// clip.
	/// </summary>
	public static float GetPlayTimeInAnimator(Animator animator, string strClipName, float fDefault)
	{
		if (animator == null || animator.runtimeAnimatorController == null)
			return fDefault;

		AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i] != null && clips[i].name == strClipName)
				return clips[i].length;
		}
		return fDefault;
	}

	/// <summary>
	/// Destroys obj when its animation is over: after the longest clip of the animator, or after
	/// fMaxTime when there is none or it is longer.
	/// </summary>
	public static void AutoDestoryObjbyAniTime(Animator animator, GameObject obj, float fMaxTime)
	{
		if (obj == null)
			return;

		float fTime = 0f;
		if (animator != null && animator.runtimeAnimatorController != null)
		{
			AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
			for (int i = 0; i < clips.Length; i++)
			{
				if (clips[i] != null && clips[i].length > fTime)
					fTime = clips[i].length;
			}
		}

		if (fTime <= 0f || fTime > fMaxTime)
			fTime = fMaxTime;

		MBGlobal.Instance().DelayFunc(fTime, () =>
		{
			if (obj != null)
				UnityEngine.Object.Destroy(obj);
		});
	}

	#endregion

	#region Label

	public static void SetTextLabel(GameObject obj, string strText)
	{
		if (obj == null)
			return;

		UILabel label = obj.GetComponent<UILabel>();
		if (label == null)
			label = obj.GetComponentInChildren<UILabel>(true);
		if (label != null)
			label.text = strText;
	}

	/// <summary>
	/// A label drawn as several stacked labels (the label and its child copies for outline or
	/// shadow): every one of them gets the text.
	/// </summary>
	public static void SetTextMultiLabel(GameObject obj, string strText)
	{
		if (obj == null)
			return;

		UILabel[] labels = obj.GetComponentsInChildren<UILabel>(true);
		for (int i = 0; i < labels.Length; i++)
		{
			labels[i].text = strText;
		}
	}

	public static void SetTextMultiLabel(UILabel label, string strText)
	{
		if (label == null)
			return;

		SetTextMultiLabel(label.gameObject, strText);
	}

	// 텍스트와 함께 본 라벨의 색과 외곽선(effect) 색
	public static void SetTextMultiLabel(UILabel label, string strText, Color color, Color effectColor)
	{
		if (label == null)
			return;

		SetTextMultiLabel(label.gameObject, strText);
		label.color = color;
		label.effectColor = effectColor;
	}

	#endregion

	#region Screen

	// 1280x720 기준 좌표를 현재 화면 크기로
	public static Rect GetResizedRect(Rect rect)
	{
		float fScaleX = Screen.width / MBConst.GAME_WIDTH;
		float fScaleY = Screen.height / MBConst.GAME_HEIGHT;
		return new Rect(rect.x * fScaleX, rect.y * fScaleY, rect.width * fScaleX, rect.height * fScaleY);
	}

	/// <summary>
	/// NGUI keeps the height at 720, so a value made for the 1280-wide screen is stretched in x by
	/// how much wider (or narrower) the screen is than 16:9.
	/// </summary>
	public static Vector3 GetResolutionVector3(Vector3 vValue)
	{
		float fRatio = 1f;
		if (Screen.height > 0)
		{
			fRatio = ((float)Screen.width / Screen.height) / (MBConst.GAME_WIDTH / MBConst.GAME_HEIGHT);
		}
		return new Vector3(vValue.x * fRatio, vValue.y, vValue.z);
	}

	/// <summary>
	/// Copies the screen into a new texture and shows it on uiTexture (the shop and landmark
	/// backgrounds). onDone runs after.
	/// </summary>
	public static void ScreenShot(UITexture uiTexture, Action onDone = null)
	{
		if (uiTexture != null)
		{
			Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			tex.Apply();

			uiTexture.mainTexture = tex;
			uiTexture.gameObject.SetActive(true);
		}

		if (onDone != null)
			onDone();
	}

	/// <summary>
	/// Shows the image at strUrl on texture (and on subTexture when given), downloaded once and
	/// then taken from the image cache.
	/// </summary>
	public static IEnumerator co_ImageDownLoad(UITexture texture, string strUrl, UITexture subTexture = null)
	{
		if (texture == null || string.IsNullOrEmpty(strUrl))
			yield break;

		bool bDone = false;
		yield return FMImageDownLoadManager.Instance.DownLoadImageOrCach(strUrl, () => { bDone = true; });

		Texture2D image = FMImageDownLoadManager.Instance.GetImage(strUrl);
		if (bDone == false || image == null)
			yield break;

		if (texture != null)
			texture.mainTexture = image;
		if (subTexture != null)
			subTexture.mainTexture = image;
	}

	#endregion
}
