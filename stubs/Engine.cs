// Stand-in for Unity's player loop, the one part of the stand-in beyond Unity's names:
// a host calls RunFrame() for each frame, and NewScene() before it builds a scene.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// How far Time.time moves on each frame, in seconds.
        /// </summary>
        public const float FrameTime = 0.02f;

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> notAwake = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// The number of coroutines that have not ended yet.
        /// </summary>
        public static int RunningCoroutines => coroutines.Count;

        public static void NewScene()
        {
            behaviours.Clear();
            notAwake.Clear();
            coroutines.Clear();
            Time.frameCount = 0;
            Time.time = 0f;
        }

        /// <summary>
        /// Runs one frame: Awake for new components, then the coroutines waiting for this frame, then LateUpdate.
        /// </summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.time = Time.frameCount * FrameTime;

            MonoBehaviour[] waking = notAwake.ToArray();
            notAwake.Clear();
            foreach (MonoBehaviour behaviour in waking)
                SendMessage(behaviour, "Awake");

            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutines.Contains(coroutine) && !coroutine.routine.MoveNext())
                    coroutines.Remove(coroutine);
            }

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.enabled && behaviour.gameObject.activeSelf)
                    SendMessage(behaviour, "LateUpdate");
            }
        }

        internal static void Register(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            notAwake.Add(behaviour);
        }

        internal static Coroutine Start(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            if (routine.MoveNext())
                coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void Stop(Coroutine coroutine) => coroutines.Remove(coroutine);

        private static void SendMessage(MonoBehaviour behaviour, string message)
            => behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
    }
}
