/*
 * Gives a one-shot deadline that callers poll through IsExpired: Restart arms a
 * System.Threading.Timer for the stored or given number of milliseconds, and its callback sets
 * is_expired. SetTimeout only stores the value for the next Restart.
 */
using System;
using System.Threading;

namespace SelneTec
{
    internal class ExpTimer : IDisposable
    {
        private int timeout;
        private Timer SysTimer;
        private bool is_expired;
        private object is_expired_lock = new object();

        public ExpTimer()
        {
            // The one-argument Timer constructor passes the Timer itself as the callback state and
            // does not start counting, which lets the callback recognise the current timer.
            SysTimer = new Timer(SysTimerCallback);
        }

        private void SysTimerCallback(object state)
        {
            lock (is_expired_lock)
            {
                if (state == SysTimer) // not a late call of a timer that Restart has replaced
                    is_expired = true;
            }
        }

        public void SetTimeout(int t)
        {
            timeout = t;
        }

        public int GetTimeout()
        {
            return timeout;
        }

        public void Restart(int t)
        {
            if (SysTimer != null)
            {
                SysTimer.Dispose();
                lock (is_expired_lock)
                {
                    is_expired = false;
                    SysTimer = new Timer(SysTimerCallback);
                }
                // Period -1 fires once; a time of 0 expires at once.
                SysTimer.Change(t, -1);
            }
        }

        public void Restart()
        {
            Restart(timeout);
        }

        public bool IsExpired()
        {
            bool r;

            lock (is_expired_lock)
            {
                r = is_expired;
            }

            return r;
        }

        #region IDisposable Members

        /// <summary>
        /// After Dispose, IsExpired stays true and Restart does nothing.
        /// </summary>
        public void Dispose()
        {
            if (SysTimer != null)
            {
                SysTimer.Dispose();
                SysTimer = null;
            }

            lock (is_expired_lock)
            {
                is_expired = true;
            }
        }

        #endregion
    }
}
