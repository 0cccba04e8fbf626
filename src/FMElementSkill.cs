using UnityEngine;

/// <summary>
/// Only holds a label and an icon. Start and Update are empty.
/// </summary>
public class FMElementSkill : MonoBehaviour
{
    public UILabel m_lbText;
    public UISprite m_sprIcon;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    
}
