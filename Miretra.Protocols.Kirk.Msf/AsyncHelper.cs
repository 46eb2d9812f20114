using System;
using System.Threading;

namespace Miretra.Protocols.Kirk.Msf
{
    /// <summary>
    /// Helper to invoke an event delegate asynchronously
    /// </summary>
    sealed class AsyncHelper
    {
        // Helper class to wrap the target and args
        private class TargetInfo
        {
            internal readonly Delegate Target;
            internal readonly object[] Args;

            internal TargetInfo(Delegate d, object[] args)
            {
                Target = d;
                Args = args;
            }
        }

        /// <summary>
        /// Fires an event off and forgets about it. Does not wait for completion or wait for exceptions
        /// </summary>
        /// <param name="d">The delegate</param>
        /// <param name="args">The arguments for the event being raised</param>
        public static void FireAndForget(Delegate d, params object[] args)
        {
            // The delegate runs on a thread-pool thread.
            System.Threading.ThreadPool.QueueUserWorkItem(dynamicInvokeShim, new TargetInfo(d, args));
        }
        static WaitCallback dynamicInvokeShim = new WaitCallback(DynamicInvokeShim);
        
        static void DynamicInvokeShim(object o)
        {
            TargetInfo t = (TargetInfo)o;
            // DynamicInvoke runs late-bound and wraps handler exceptions in
            // TargetInvocationException, which is dropped here so that it cannot end the process.
            try
            {
                t.Target.DynamicInvoke(t.Args);
            }
            catch (Exception)
            {
            }
        }
    }
}
