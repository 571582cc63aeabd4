/*
 * Once per frame, runs the callbacks queued on the backend client's dispatcher, but only when a
 * dispatcher exists.
 */
using UnityEngine;

namespace ClientTester
{
    public class DispatcherInvoker : MonoBehaviour
    {
        void Update()
        {
            if(AMCore.Instance.BackendClient.Dispatcher != null)
                AMCore.Instance.BackendClient.Dispatcher.InvokePending();
        }
    }
}
