/*
 * Maps each MBRES value to a resource path and caches loaded assets in a static array indexed by
 * that value. The typed getters call LoadRes, which loads an entry only once: it tries
 * Resources.Load first and, if that returns null, splits the path into a bundle name and an asset
 * name for AssetBundleManager. A cached entry stays until UnloadRes clears its slot. Values at or
 * below NULL and at or above MAX are ignored by ResFileName, LoadRes and UnloadRes.
 */
using UnityEngine;
using System.Resources;

// 리소스를 가져옴
public class MBResMng
{
    /// <summary>
    /// One slot per enum value below MAX; a null slot means "not loaded", so a failed load leaves
    /// it null and the next request tries again.
    /// </summary>
    public static UnityEngine.Object[] ObjObject = new UnityEngine.Object[(int)MBRES.MAX];

    /// <summary>
    /// Returns null for out-of-range values and for any enum value that has no case below.
    /// </summary>
    public static string ResFileName(MBRES e_Img)
    {
        if (e_Img <= MBRES.NULL || e_Img >= MBRES.MAX)
        {
            return null;
        }

        switch (e_Img)
        {
            case MBRES.FONT_GODO:
                return "Fonts/GodoB";
            case MBRES.DICE_1:
                return MBResConst.MATERIAL_DICE + "dice 01";
            case MBRES.DICE_2:
                return MBResConst.MATERIAL_DICE + "dice 02";
            case MBRES.DICE_3:
                return MBResConst.MATERIAL_DICE + "dice 03";
            case MBRES.DICE_4:
                return MBResConst.MATERIAL_DICE + "dice 04";
            case MBRES.DICE_5:
                return MBResConst.MATERIAL_DICE + "dice 05";
            case MBRES.DICE_6:
                return MBResConst.MATERIAL_DICE + "dice 06";
            case MBRES.CARD_FRAME_1:
                return MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_1";
            case MBRES.CARD_FRAME_2:
                return MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_2";
            case MBRES.CARD_FRAME_3:
                return MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_3";
            case MBRES.CARD_FRAME_4:
                return MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_4";
            case MBRES.CARD_FRAME_5:
                return MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_5";
            case MBRES.CARD_FRAME_6:
                return MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_6";
            case MBRES.CARD_FRAME_7:
                return MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_7";
            case MBRES.CARD_FRAME_8:
                return MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_8";
            case MBRES.CARD_FRAME_9:
                return MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_9";
            case MBRES.CARD_FRAME_10:
                return MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_10";
            case MBRES.CARD_FRAME_SMALL:
                return MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Small";
        }

        return null;
    }

    public static void LoadRes(MBRES e_Img, System.Type systemTypeInstance)
    {
        if (e_Img <= MBRES.NULL || e_Img >= MBRES.MAX)
        {
            return;
        }

        int i_Res = (int)e_Img;
        // On a cache hit the requested type is not checked, so a later call with another type gets
        // whatever the first call loaded.
        if (ObjObject[i_Res] != null)
        {
            return;
        }

        string resFileName = ResFileName(e_Img);

        Object res = Resources.Load(resFileName, systemTypeInstance);

        // 예외처리
        if (res == null)
        {
            // The last two path segments become bundle and asset, e.g. "Fonts/GodoB" gives bundle
            // "Fonts" and asset "GodoB"; a path without a slash cannot be split and is only
            // logged.
            string[] arr = resFileName.Split('/');
            if (arr.Length >= 2)
            {
                string bundleName = arr[arr.Length - 2];
                string assetName = arr[arr.Length - 1];
                Debug.Log5(string.Format("###[LoadRes] Bundle:{0} Asset:{1}", bundleName, assetName));

                res = AssetBundleManager.Instance.LoadAsset(bundleName, assetName, systemTypeInstance);
            }
            else
            {
                Debug.LogError("###[LoadRes] Load Fail..." + resFileName);
            }
        }

        // Stored even when still null, which keeps the slot empty so a later call retries the
        // load.
        ObjObject[(int)e_Img] = res;

        return;
    }

    public static void UnloadRes(MBRES e_Img)
    {
        if (e_Img <= MBRES.NULL || e_Img >= MBRES.MAX)
        {
            return;
        }

        int i_Res = (int)e_Img;
        if (ObjObject[i_Res] == null)
        {
            return;
        }

        // Clearing the slot afterwards makes the next getter call load the asset again.
        Resources.UnloadAsset(ObjObject[i_Res]);
        ObjObject[i_Res] = null;

        return;
    }

    public static Font GetFont(MBRES e_Res)
    {
        // Each getter loads on demand and casts the cached slot, returning null when nothing could
        // be loaded.
        MBResMng.LoadRes(e_Res, typeof(Font));

        return (Font)ObjObject[(int)e_Res];
    }

    public static Font GetDefaultFont()
    {
        MBResMng.LoadRes(MBRES.FONT_GODO, typeof(Font));

        return (Font)ObjObject[0];
    }

    public static Sprite GetSprite(MBRES e_Img)
    {
        MBResMng.LoadRes(e_Img, typeof(Sprite));

        return (Sprite)ObjObject[(int)e_Img];
    }

    public static Material GetMaterial(MBRES e_Res)
    {
        MBResMng.LoadRes(e_Res, typeof(Material));

        return (Material)ObjObject[(int)e_Res];
    }

    public static GameObject GetGameObject(MBRES e_Res)
    {
        MBResMng.LoadRes(e_Res, typeof(GameObject));

        return (GameObject)ObjObject[(int)e_Res];
    }
}
