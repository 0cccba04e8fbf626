/*
 * Previews where a main card's level and experience gauge will stand after the given sub cards are
 * added to it, or clears the display when there is no main card. The gauge fraction is progress
 * within the level divided by that level's experience span, clamped to 0–1, and forced to 0 at max
 * level.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBUICharacterLevelUpInfo : MonoBehaviour
{
    public UILabel textAfterLv;
    public UILabel textAfterGage;
    public UISlider guageAfter;

    public void UpdateInfo( MBInfoCharacterData mainCard, List<MBInfoCharacterData> subCards )
    {
        if (mainCard == null)
        {
            // Each widget is optional and is checked for null before use.
            if( textAfterGage != null )
            {
                textAfterGage.text = "0%";
            }
            if( textAfterLv!= null )
            {
                textAfterLv.text = null;
            }
            if( guageAfter != null )
            {
                guageAfter.value = 0f;
            }
        }
        else
        {
            MBInfoCharacterData data = mainCard;
            float fTotal = data.GetExpToNextLv();
            float fCurrent = data.m_nExp - data.GetExpCurentLv();
            float fPercent = 0f;
            // A zero span is treated as a full gauge rather than dividing by zero.
            if ( fTotal == 0f)
            {
                fPercent = 1f;
            }
            else
            {
                // Example: 30 exp into a level that needs 120 gives 0.25, shown as "25%".
                fPercent = Mathf.Max(0f, Mathf.Min(1f, fCurrent / fTotal));
            }
            
            if(subCards.Count > 0)
            {
                // The expected total adds the sub cards' exp to the current exp. The level and
                // span are then looked up for that total instead of for the card's current level.
                int expectExp = data.m_nExp + MBInfoCharacterData.GetExpectAddExp(subCards, false);
                int newLv = data.GetCharacterData().GetLVData().GetLevel(expectExp);
                
                fTotal = data.GetCharacterData().GetLVData().GetExpToNext(newLv);
                fCurrent = expectExp - data.GetCharacterData().GetLVData().GetExp(newLv);
                
                if ( fTotal == 0f)
                {
                    fPercent = 1f;
                }
                else
                {
                    fPercent = Mathf.Max(0f, Mathf.Min(1f, fCurrent / fTotal));
                }
                
                if( textAfterGage != null )
                {
                    // Truncated, so 0.999 shows "99%".
                    textAfterGage.text = ( (int)(fPercent * 100f) ).ToString() + "%";
                }
                
                if( textAfterLv != null )
                {
                    // The level index is shown plus one: a newLv of 4 displays "LV.5".
                    textAfterLv.text = "LV." + (newLv + 1).ToString();
                }
                
                if( guageAfter != null )
                {
                    guageAfter.value = fPercent;
                    if( mainCard.IsMaxLevel(newLv) )
                    {
                        // At max level the gauge is emptied, whatever fPercent was.
                        guageAfter.value = 0f;
                    }
                }
            }
            else
            {
                if( textAfterGage != null )
                {
                    textAfterGage.text = ( (int)(fPercent * 100f) ).ToString() + "%";
                }
                
                if( textAfterLv != null )
                {
                    textAfterLv.text = "LV." + (data.m_nLevel + 1).ToString();
                }
                
                if( guageAfter != null )
                {
                    guageAfter.value = fPercent;
                    if( mainCard.IsLevelMax )
                    {
                        guageAfter.value = 0f;
                    }
                }
            }
        }
    }
}
