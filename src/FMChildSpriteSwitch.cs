/*
 * Shows one child sprite at a time, picked by an integer key taken from each child's name. Awake
 * indexes the direct children that carry a UISprite, then hides them. ChangeSprite activates the
 * child with the given key and deactivates the rest, and AllHide deactivates all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMChildSpriteSwitch : MonoBehaviour {

    Dictionary<int, UISprite> m_listSprite = new Dictionary<int, UISprite>();
    int m_nSprite = -1;

	void Awake () {

        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform childObj = this.transform.GetChild( i );
            if ( childObj != null )
            {
                if ( childObj.GetComponent<UISprite>() )
                {
                    // A child named "icon|3" gets key 3. A non-numeric second part makes
                    // Convert.ToInt32 throw, and a repeated key makes Add throw.
                    string[] tempstring = childObj.name.Split('|');
                    if (tempstring.Length < 2)
                    {
                        continue;
                    }
                    int key = System.Convert.ToInt32(tempstring[1]);
                    m_listSprite.Add(key, childObj.GetComponent<UISprite>());
                }
            }
        }

        // int.MinValue differs from -1, so the next ChangeSprite(-1) passes its same-order check
        // and hides every sprite not keyed -1.
        m_nSprite = int.MinValue;
        ChangeSprite(-1);
	}

    public UISprite ChangeSprite(int order)
    {
        // Returns null when the order is already current, even if that sprite is shown, so null
        // does not only mean no match.
        if (m_nSprite == order)
        {
            return null;
        }

        m_nSprite = order;

        UISprite ret = null;
        Dictionary<int, UISprite>.Enumerator iter = m_listSprite.GetEnumerator();
        while (iter.MoveNext())
        {
            iter.Current.Value.gameObject.SetActive(iter.Current.Key == m_nSprite);
            if (iter.Current.Key == m_nSprite)
            {
                ret = iter.Current.Value;
            }
        }

        return ret;
    }

    public void AllHide()
    {
        Dictionary<int, UISprite>.Enumerator iter = m_listSprite.GetEnumerator();
        while (iter.MoveNext())
        {
            iter.Current.Value.gameObject.SetActive(false);
        }

        m_nSprite = -1;
    }
}
