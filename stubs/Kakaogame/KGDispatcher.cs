// Part of the Kakao Game SDK stand-in: like the real SDK, answers reach the game on a later
// frame of the player loop, never inside the call that asked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Kakaogame.SDK
{
    internal sealed class KGDispatcher : MonoBehaviour
    {
        private static KGDispatcher s_instance;
        private static readonly Queue<Action> s_queue = new Queue<Action>();

        public static void Post(Action action)
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("KakaoGameSDK");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<KGDispatcher>();
            }
            s_queue.Enqueue(action);
        }

        private void Update()
        {
            int count = s_queue.Count;
            while (count-- > 0)
                s_queue.Dequeue()();
        }
    }
}
