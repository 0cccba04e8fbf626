/*
 * Shows a card on a UI panel; a card whose isNewTag is set starts face down with a hidden finger
 * object and flips face up when its button is pressed. SetCard runs the base setup, takes the
 * texture and sprite from the card-back child, and calls SetBack for new cards. The button calls
 * SelectCard, which tweens the root's Y rotation to 0 over 0.1 s. iTween finds
 * UpdateCardFlipRotate and EndCardFlipRotate by name for each step and for the end, and m_finger
 * is shared by these steps until EndCardFlipRotate destroys it.
 */
using UnityEngine;

public class MBCardFrameOnUI : MBCardFrame2
{
    private GameObject m_finger;
    private UITexture m_texture;
    private UISprite m_sprite;

    public override void SetCard(MBInfoCard infoCard, int depth = 20, bool showExp = false, MBCardFrame2.eFrameType type = MBCardFrame2.eFrameType.Normal, bool bGrayScale = false, int channelMultyple = 1, bool startGrade = false, float unfoldCardDelay = 0.0f, bool bMix = false)
    {
        base.SetCard(infoCard, depth, showExp, type, bGrayScale, channelMultyple);

        // Find returns null when no child has this name, so reading gameObject then throws; the
        // card-back object must carry this child.
        GameObject obj = m_objCardBack.transform.Find("Card Back Texture").gameObject;
        m_texture = obj.GetComponent<UITexture>();
        m_sprite = obj.GetComponent<UISprite>();
        
        if (infoCard.isNewTag)
            SetBack();

        // The delegate captures infoCard and checks isNewTag only when the button is pressed, so
        // presses on a card that is not new do nothing.
        MBNGUIUtil.SetButtonCallback(transform.gameObject.GetComponent<UIButton>(), delegate ()
        {
            if (infoCard.isNewTag)
                SelectCard();
        });
    }

    private void SetBack()
    {
        m_root.gameObject.SetActive(false);
        SetCardBack(true);
        // The back panel takes the front panel's depth so that it draws where the hidden front
        // was.
        m_objCardBack.GetComponent<UIPanel>().depth = m_root.GetComponent<UIPanel>().depth;
        if(m_sprite != null) m_sprite.enabled = false;
        // m_sprite is null-checked but m_texture is not, so the back child must have a UITexture.
        m_texture.enabled = true;

        m_texture.mainTexture = MBUtil.LoadTexture("Texture/card_back_06");

        m_finger = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "finger", this.gameObject);
        m_finger.transform.localScale = new Vector3(700, 700, 1);
        m_finger.transform.localPosition = new Vector3(-48, 0, 0);
        m_finger.SetActive(false);

        // Setting 180 degrees puts the root in the 90 to 270 band, which keeps the front hidden,
        // and gives SelectCard its start angle: it tweens from 180 down to 0.
        UpdateCardFlipRotate(180f);
    }

    public void SelectCard()
    {
        if (m_objCardBack != null)
        {
            float time = 0.1f;
            iTween.EaseType type = iTween.EaseType.easeInExpo;

            // The callback names are strings, so renaming UpdateCardFlipRotate or
            // EndCardFlipRotate stops the flip without a compile error.
            iTween.ValueTo(this.gameObject, iTween.Hash("from", m_root.localRotation.eulerAngles.y,
                        "to", 0f,
                        "easetype", type,
                        "time", time,
                        "onupdate", "UpdateCardFlipRotate",
                        "oncomplete", "EndCardFlipRotate"));
            MBSoundManager.Instance().PlayOneShot("card_slow");
        }
        else
        {
            if (m_finger != null)
                m_finger.SetActive(false);
        }
    }

    private void UpdateCardFlipRotate(float fValue)
    {
        m_root.localRotation = Quaternion.Euler(0, fValue, 0);
        // eulerAngles reads back in the 0 to 360 range, so the front is hidden for 100 degrees
        // (back showing) and shown for 60 degrees (front showing, finger hidden) as the tween
        // passes 90.
        if (m_root.localRotation.eulerAngles.y >= 90.0f && m_root.localRotation.eulerAngles.y <= 270.0f)
        {
            m_root.gameObject.SetActive(false);
            SetCardBack(true);
        }
        else
        {
            m_root.gameObject.SetActive(true);
            SetCardBack(false);
            if (m_finger != null)
                m_finger.SetActive(false);
        }
    }

    private void EndCardFlipRotate()
    {
        // The open effect is spawned only while this frame has a parent; the finger is destroyed
        // either way.
        if (transform.parent != null)
        {
            GameObject midEff = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_PREFAB_PATH + "OpenCardEff", this.gameObject);
            MBUtil.SetLayerIncludeChild(midEff, 10);
            midEff.transform.localScale = Vector3.one;
        }
        
        MBUtil.DestroyImmediateObject(m_finger);
    }
}
