/*
 * Runs wrapped coroutines on one hidden MonoBehaviour that is created on first use, and tracks
 * each coroutine's running, paused, stopped and error flags. CreateTask makes sure the host exists
 * and returns a CoroutineState; Start hands that state's wrapper to the host. The wrapper advances
 * the inner enumerator itself, so pause, stop and error take effect the next time it resumes.
 * After an Error it raises OnError once its loop exits.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

[UsedImplicitly]
internal class CoroutineExtendManager : MonoBehaviour
{
    private static CoroutineExtendManager _instance;

    public static CoroutineState CreateTask(IEnumerator coroutine)
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("CoroutineExtendManager");
            _instance = go.AddComponent<CoroutineExtendManager>();
        }
        return new CoroutineState(coroutine);
    }

    [PublicAPI]
    public class CoroutineState
    {
        public delegate void FinishedHandler(bool manual);

        private IEnumerator _coroutine;
        private bool _hasStarted;
        private bool _running;
        private bool _paused;
        private bool _stopped;
        private bool _error;

        public event FinishedHandler OnError;

        public CoroutineState(IEnumerator coroutine)
        {
            _coroutine = coroutine;
        }

        public bool HasStarted { get { return _hasStarted; } }
        public bool Running { get { return _running; } }
        public bool Paused { get { return _paused; } }

        public void Pause()
        {
            _paused = true;
        }

        public void Unpause()
        {
            _paused = false;
        }

        public void Start()
        {
            _hasStarted = true;
            _running = true;
            _instance.StartCoroutine(CallWrapper());
        }

        public void Stop()
        {
            _stopped = true;
            _running = false;
        }

        public void Error()
        {
            _stopped = true;
            _running = false;
            _error = true;
        }

        private IEnumerator CallWrapper()
        {
            // The inner coroutine's first step runs one frame after Start.
            yield return null;
            IEnumerator e = _coroutine;
            while (_running)
            {
                if (_paused)
                {
                    // While paused the inner enumerator is not advanced; the wrapper waits a frame
                    // and checks again.
                    yield return null;
                }
                else
                {
                    if (e != null && e.MoveNext())
                    {
                        // Whatever the inner step yields, such as WaitForSeconds, is passed on, so
                        // Unity waits on it.
                        yield return e.Current;
                    }
                    else
                    {
                        // An enumerator that is null or exhausted ends the loop without raising
                        // OnError.
                        _running = false;
                    }
                }
            }

            if (_error && OnError != null)
            {
                // Error also sets _stopped, so the handler receives true here.
                OnError(_stopped);
            }
        }
    }
}
