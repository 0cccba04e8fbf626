using System;
using UnityEngine;

/// <summary>
/// MBSprite와 scaled 기능사용하기 위해 사용자정의한 Progress Bar.
/// 클래스 만들어서 사용할 경우 편집기에서 className변수를 'UIProgressBar' -->'MBProgressBar'에서 수정해야 작동함.
/// </summary>
#if !UNITY_3_5
[ExecuteInEditMode]
#endif

[AddComponentMenu("IXRAREL/Progress Bar")]

public class MBProgressBar : UIProgressBar
{
    protected float mBorderLeft = 0;                   // original border left size
    protected float mBorderTop = 0;                    // original border top size
    protected float mBorderRight = 0;                  // original border right size
    protected float mBorderBottom = 0;                 // original border bottom size

    void OnEnable ()
    {
        if (mFG != null)
        {
            mBorderLeft = 0;
            mBorderTop = 0;
            mBorderRight = 0;
            mBorderBottom = 0;

            MBSprite mbSprite = mFG as MBSprite;
            if (mbSprite != null)
            {
                mbSprite.SetBorder(0, 0, 0, 0); // reset border
            }
        }
    }

    protected void Update ()
    {
        UpdateProgressBar();
    }

    protected void UpdateProgressBar()
    {
        if (mFG == null) return;

        MBSprite aMBSprite = mFG as MBSprite;
        UISpriteData atlastSpriteData = aMBSprite.GetAtlasSprite();

        // Grab the initial values
        Vector4 borders = mFG.border;

        float val = value;

        if (val < 0f) val = 0f;
        else if (val > 1f) val = 1f;
            
        if (isHorizontal)
        {
            if (mBorderLeft >= atlastSpriteData.width || mBorderLeft <= 0)
                mBorderLeft = atlastSpriteData.width * 0.33f;
            if (mBorderRight >= atlastSpriteData.width || mBorderRight <= 0)
                mBorderRight = atlastSpriteData.width * 0.33f;

            // 현재 가로 넓이
            float actualWidth = val * mFG.width;
            if (actualWidth > atlastSpriteData.width)
            {
                borders.x = mBorderLeft;
                borders.z = mBorderRight;
            }
            else
            {
                borders.x = mBorderLeft * actualWidth / atlastSpriteData.width;
                borders.z = mBorderRight * actualWidth / atlastSpriteData.width;
            }
        }
        else
        {
            if (mBorderTop >= atlastSpriteData.height || mBorderTop <= 0)
                mBorderTop = atlastSpriteData.height * 0.33f;
            if (mBorderBottom >= atlastSpriteData.height || mBorderBottom <= 0)
                mBorderBottom = atlastSpriteData.height * 0.33f;
                
            // 현재 세로 넓이
            float actualHeight = val * mFG.height;
            if (actualHeight > atlastSpriteData.height)
            {
                borders.w = mBorderTop;
                borders.y = mBorderBottom;
            }
            else
            {
                borders.w = mBorderTop * actualHeight / atlastSpriteData.height;
                borders.y = mBorderBottom * actualHeight / atlastSpriteData.height;
            }
        }

        aMBSprite.SetBorder((int)borders.x, (int)borders.y, (int)borders.z, (int)borders.w);
    }
}
