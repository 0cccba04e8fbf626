/*
 * Fills one star-point reward row from a StarPointReward and switches it between three button
 * looks. SetData writes the reward icon, amount, description labels and target point. Each
 * Set...BT method shows one of the three button objects. SetDoneBT greys the icon and amount, and
 * the other two set them back to white, so a row can leave the done look.
 */
using UnityEngine;
using System.Collections.Generic;

public class Element_StarPoint : MonoBehaviour
{
    public StarPointReward m_data;
    public UISprite m_icon;
    public UILabel m_amount;
    public UIButton m_bt;

    public UILabel m_targetPoint;

    public GameObject m_activeBT;
    public GameObject m_deactivBT;
    public GameObject m_doneBT;
    public GameObject m_line;
    
    public List<UILabel> m_desc = new List<UILabel>() ;
    // Use this for initialization
    void Start()
    {
    }

    public void SetData( StarPointReward item )
    {   
        // The one icon and amount widget are written for each entry, so after the loop they show
        // the entry enumerated last.
        foreach( KeyValuePair<int, double> kv in item.m_rewardItem )
        {
            // Stays empty when the item type is not in the dictionary or its info is null, which
            // clears the sprite.
            string sIconName = string.Empty;
            if( MBGlobal.Instance().mDicItemTypeInfo.ContainsKey( kv.Key ) )
            {
                FMItemTypeInfo itemTypeInfo = MBGlobal.Instance().mDicItemTypeInfo[kv.Key];
                if( itemTypeInfo != null )
                {
                    sIconName = FMPackageIconData.GetIconSpriteNameById(itemTypeInfo.nIconID);
                }
            }

            m_icon.spriteName = sIconName;
            // Zero or negative amounts blank the label. Gold keeps its double value for the
            // two-layer money string, while other items are cast to int, so 2.9 is formatted as 2.
            if( kv.Value > 0 )
            {
                if( kv.Key == (int)ITEM_CATEGORY_CODE.ITEM_CODE_GOLD )
                { 
                    m_amount.text = MBUtil.GetMoneyStringTwoLayer( kv.Value, false );
                }
                else
                {
                    m_amount.text = MBUtil.NumberXFormat( (int)kv.Value );
                }
                
            }
            else
            {
                m_amount.text = string.Empty;
            }
        }
     
        // Every description label gets the same text.
        for( int i = 0 ; i < m_desc.Count ; ++i )
        {
            m_desc[i].text = item.m_desc;
        }

        m_targetPoint.text = item.m_targetPoint.ToString();
     
    }

    public void SetActiveBT()
    {
        m_activeBT.SetActive(true);
        m_deactivBT.SetActive(false);
        m_doneBT.SetActive(false);
        m_icon.color = new Color32( 255,255,255,255 );
        m_amount.color = new Color32( 255,255,255,255 );
    }

    public void SetDeactivBT()
    {
        m_activeBT.SetActive(false);
        m_deactivBT.SetActive(true);
        m_doneBT.SetActive(false);
        m_icon.color = new Color32( 255,255,255,255 );
        m_amount.color = new Color32( 255, 255, 255, 255 );
    }

    public void SetDoneBT()
    {
        m_activeBT.SetActive(false);
        m_deactivBT.SetActive(false);
        m_doneBT.SetActive(true);
        m_icon.color = new Color32( 153,153,153,255 );
        m_amount.color = new Color32( 136,136,136,255 );
    }

    public void SetLine( bool onoff )
    {
        m_line.SetActive(onoff);
    }
}
