/*
 * Shows a tooltip object when this object is pressed, through the UIEventTrigger the attribute
 * requires. init, run from Awake, replaces the trigger's press and release handlers. A press
 * activates objTooltip when isTooltip is set and calls onTooltip with it. A release hides it only
 * when isOnlyOnPressed is set; otherwise it stays visible until reset or OnEnable hides it.
 */
using System;
using UnityEngine;


[RequireComponent(typeof(UIEventTrigger))]
public class MBTooltip : MonoBehaviour
{
    public delegate void TooltipDelegate(GameObject objTooltip);

    public bool isTooltip = true;
    public GameObject objTooltip;
    public TooltipDelegate onTooltip;
    public bool isOnlyOnPressed = false;

    void Awake()
    {
        this.init();
    }

    public void reset()
    {
        objTooltip.SetActive(false);
    }

    public void OnEnable()
    {
        objTooltip.SetActive(false);
    }

    void init()
    {
        UIEventTrigger trig = GetComponent<UIEventTrigger>();
        // EventDelegate.Set replaces whatever delegates the list already held.
        EventDelegate.Set(trig.onPress,
            () =>
            {
                if (isTooltip)
                {
                    objTooltip.SetActive(true);

                    if (onTooltip != null)
                    {
                        onTooltip(objTooltip);
                    }
                }
            });

        EventDelegate.Set(trig.onRelease,
            () =>
            {
                if (isOnlyOnPressed)
                {
                    objTooltip.SetActive(false);
                }
            });

        // Starts hidden until the first press.
        objTooltip.SetActive(false);
    }
}
