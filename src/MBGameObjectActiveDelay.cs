using UnityEngine;
using System.Collections;

/// <summary>
/// 지정한 시간 이후 오브젝트를 활성화 한다.
/// </summary>
public class MBGameObjectActiveDelay : MonoBehaviour {
    public float delay;             // 대기 시간 (리소스가 없으면 타이밍 제어가 불가능한 간단한 애니메이션을 위해)

    private Transform myTrans;      // Transform 캐쉬

	void Awake() {
        // With delay at zero or below, children are never hidden and no coroutine starts.
        if (delay > 0f) {
            // Transform 캐쉬
            myTrans = gameObject.transform;

            // 우선 비활성화
            for (int i = 0; i < myTrans.childCount; ++i) {
                myTrans.GetChild(i).gameObject.SetActive(false);
            }

            StartCoroutine(StartActive(delay));
        }
    }

    IEnumerator StartActive(float delay) {
        yield return new WaitForSeconds(delay);

        // 지정된 시간 이후 활성화
        for (int i = 0; i < myTrans.childCount; ++i) {
            myTrans.GetChild(i).gameObject.SetActive(true);
        }
    }
}
