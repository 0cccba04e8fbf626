/*
 * Adds no members of its own to MBDiceStatusBar.
 */
using UnityEngine;

public class MBChaDiceStatusBar : MBDiceStatusBar
{
}
