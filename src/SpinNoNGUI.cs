/*
 * Spins the target about its local Y axis while the first touch drags sideways, and resets its
 * local rotation to zero when that touch ends.
 */
using UnityEngine;

public class SpinNoNGUI : MonoBehaviour
{
	public Transform target;
	private Vector3 touchPos;

	public float speed = 1f;

	void Update()
	{
		int cnt = Input.touchCount;
	
		if (cnt > 0)
		{
			for (int i = 0; i < cnt; i++)
			{
				// Only touch index 0 drives the spin; any other touches are ignored.
				if (i == 0)
				{
					Touch t = Input.GetTouch(i);
					switch (t.phase)
					{
						case TouchPhase.Began:
						{
							touchPos = t.position;
							break;
						}
						case TouchPhase.Moved:
						{
							// A 10-pixel drag to the right gives a deltaX of -10, which becomes a
							// yaw of +10 × speed degrees.
							float deltaX = touchPos.x - t.position.x;
							if (target != null)
							{
								target.localRotation = Quaternion.Euler(0f, -1f * deltaX * speed, 0f) * target.localRotation;
							}

							touchPos = t.position;
							break;
						}
						case TouchPhase.Ended:
						{
							if (target != null)
							{
								target.localRotation = Quaternion.Euler(0f, 0f, 0f);
							}

						break;
						}
						default:
							break;
					}
				}
			}			
		}
	}
}
