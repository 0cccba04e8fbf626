/*
 * Runs simple float tweens. Each ValueTo call queues a unit. On every frame that the host
 * component's Update runs, the unit advances by Time.deltaTime, waits out its delay, and passes a
 * linearly interpolated value to its update callback. It then fires its completion callback once
 * and is dropped from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBAnimation : MonoBehaviour {
    /// <summary>
    /// One queued tween. bUpdated turns false on the frame the active time first passes
    /// fTimeDuration, which tells the host to remove it.
    /// </summary>
    public class MBAnimationUnit{
        private float   fFrom           = 0;
        private float   fTo             = 0;
        private float   fTimeDuration   = 0;
        private float   fTimeDelay      = 0;
        private DelegateUpdateFunc      UpdateFunc;
        private DelegateCompleteFunc    CompleteFunc;
        private float   fTimeElapse     = 0f;
        private bool    bUpdated        = true;

        public MBAnimationUnit(float _fFrom, float _fTo, DelegateUpdateFunc _updateFunc, DelegateCompleteFunc _completeFunc, float _fTimeDuration, float _fTimeDelay) {
            fFrom = _fFrom;
            fTo   = _fTo;
            fTimeDuration = _fTimeDuration;
            fTimeDelay = _fTimeDelay;

            UpdateFunc = _updateFunc;
            CompleteFunc = _completeFunc;

            fTimeElapse = 0f;
            bUpdated = true;
        }

        /// <summary>
        /// Returns true while the unit should stay queued. The frame that crosses the end calls
        /// only CompleteFunc, never UpdateFunc, so the exact fTo is not passed unless the
        /// completion callback sets it.
        /// </summary>
        public bool Update() {
            fTimeElapse += Time.deltaTime;

            if (fTimeElapse < fTimeDelay) {
                return true;
            }
            
            float fTimeActive = fTimeElapse - fTimeDelay;
            if (fTimeDuration < fTimeActive) {
                if (bUpdated && CompleteFunc != null) {
					CompleteFunc();
                }
                bUpdated = false;
            } else {
				// Linear interpolation by time elapsed after the delay; with fFrom 0, fTo 1 and
				// fTimeDuration 2, an elapsed 0.5 passes 0.25. A zero duration never reaches this
				// branch after any positive elapsed time.
				UpdateFunc( fFrom + (fTo - fFrom) * fTimeActive / fTimeDuration );
            }
            return bUpdated;
        }
    }

    private List<MBAnimationUnit>   m_lAni = new List<MBAnimationUnit>();

	//////////////////////////////////////////////////////////////////////////
	public void ValueTo(float _fFrom, float _fTo, DelegateUpdateFunc _updateFunc, DelegateCompleteFunc _completeFunc, float _fTimeDuration, float _fTimeDelay = 0.0f ) {
        m_lAni.Add( new MBAnimationUnit(_fFrom, _fTo, _updateFunc,_completeFunc,  _fTimeDuration, _fTimeDelay) );
    }
	public void ValueTo(float _fFrom, float _fTo, DelegateUpdateFunc _updateFunc, float _fTimeDuration, float _fTimeDelay = 0.0f ) {
        m_lAni.Add( new MBAnimationUnit(_fFrom, _fTo, _updateFunc, null, _fTimeDuration, _fTimeDelay) );
    }

	/// <summary>
	/// Drops every queued unit without calling any completion callback.
	/// </summary>
	public void Stop() {
		m_lAni.Clear();
	}

    /// <summary>
    /// Walks backwards so that RemoveAt never shifts an entry that has not yet been visited this
    /// frame.
    /// </summary>
    void Update() {
        for (int i = m_lAni.Count - 1; i >= 0; --i) {
            if (m_lAni[i].Update() == false) {
                m_lAni.RemoveAt(i);
            }
        }
    }

	//////////////////////////////////////////////////////////////////////////
    static public MBAnimation Create (GameObject _gameObject) {
        return _gameObject.AddComponent<MBAnimation>();
    }
}
