/*
 * Hands XMPP callbacks from any thread to Unity's main thread: Enque adds them to a locked queue
 * and a coroutine started in Start runs at most one per frame. Once StartCallingRefresh supplies a
 * client, it calls client.Refresh immediately and then every three seconds until
 * StopCallingRefresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Xmpp.Unity
{
    public class MainThreadHelper : MonoBehaviour
    {
        class CallbackComplex
        {
            public XmppCallBack callback;
            public ErrorCodes code;
            public object extra;
        }

        XmppClient client;
        Queue<CallbackComplex> queue = new Queue<CallbackComplex>();
        const float PingingDelay = 3.0f;

        void Start()
        {
            StartCoroutine(CallingOnMainThread());
        }

        public void Enque(XmppCallBack callback, ErrorCodes code, object extra)
        {
            // Every access to the queue goes through this same lock, so enqueueing from another
            // thread cannot race the coroutine.
            lock (queue)
            {
                queue.Enqueue(new CallbackComplex() { callback = callback, code = code, extra = extra });
            }
        }

        public void StartCallingRefresh(XmppClient client)
        {
            this.client = client;
            CallRefresh();
            // Repeats by method name, first after 3 s and then every 3 s.
            InvokeRepeating("CallRefresh", PingingDelay, PingingDelay);
        }

        public void StopCallingRefresh()
        {
            CancelInvoke("CallRefresh");
        }

        public void ClearQueue()
        {
            lock (queue)
            {
                queue.Clear();
            }
        }

        IEnumerator CallingOnMainThread()
        {
            while (true)
            {
                lock (queue)
                {
                    // One callback per frame: a backlog of ten takes ten frames to drain.
                    if (queue.Count > 0)
                    {
                        var comp = queue.Dequeue();
                        try
                        {
                            // The callback runs while the lock is held, so other threads calling
                            // Enque or ClearQueue block until it returns.
                            comp.callback(comp.code, comp.extra);
                        }
                        catch (System.Exception e)
                        {
                            // Logging instead of rethrowing keeps the coroutine loop alive after a
                            // failing callback.
                            Debug.LogException(e);
                        }
                    }
                }
                yield return null;
            }
        }

        private void CallRefresh()
        {
            client.Refresh();
        }
    }
}
