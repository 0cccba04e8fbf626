/*
 * Clears the Description label when the component wakes.
 */
using UnityEngine;

public class Debug_SkillValue : MonoBehaviour {

    public UILabel Description;

    void Awake()
    {
        Description.text = System.String.Empty;
    }
}
