/*
 * Snaps a Transform and, recursively, all of its descendants to whole-number positions, either
 * rounding local positions or truncating world positions.
 */
using UnityEngine;

public class DecimalRemover : MonoBehaviour
{
    public bool isRemove = false; // 체크박스
    public bool isHalfUp = false;
    private bool _exFlag = false;

    public void removeDecimal( Transform trans , bool halfUp = false)
    {
        if (halfUp)
        {
            int localPosX = 0;
            int localPosY = 0;
            int localPosZ = 0;

            // Rounds half away from zero: 2.5 becomes 3 and -2.5 becomes -3; exactly 0 takes the
            // else branch and stays 0.
            if( trans.localPosition.x > 0.0f )
            {
                localPosX = (int)(trans.localPosition.x + 0.5f);
            }
            else
            {
                localPosX = (int)(trans.localPosition.x - 0.5f);
            }

            if( trans.localPosition.y > 0.0f )
            {
                localPosY = (int)(trans.localPosition.y + 0.5f);
            }
            else
            {
                localPosY = (int)(trans.localPosition.y - 0.5f);
            }

            if( trans.localPosition.z > 0.0f )
            {
                localPosZ = (int)(trans.localPosition.z + 0.5f);
            }
            else
            {
                localPosZ = (int)(trans.localPosition.z - 0.5f);
            }
            trans.localPosition = new Vector3( localPosX, localPosY, localPosZ );
        }
        else
        {
            // Truncates world position toward zero, so 2.7 gives 2 and -2.7 gives -2; each child
            // is handled after its parent has moved.
            trans.position = new Vector3( (int)trans.position.x, (int)trans.position.y, (int)trans.position.z );
        }

        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild( i );
            removeDecimal( child , halfUp );
        }
    }
}
