/*
 * Holds only an inspector checkbox and a private flag, with no behavior.
 */
using UnityEngine;

public class PrefabUnlinker : MonoBehaviour
{   
    public bool isRemove = false; // 체크박스
    private bool _exFlag = false;
}
