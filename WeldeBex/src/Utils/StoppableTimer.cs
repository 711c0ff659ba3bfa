using System;
using Xamarin.Forms;

namespace WeldeBex.Utils
{
    /// <summary>
    /// Runs the callback on the main thread every interval once started.
    /// </summary>
    public class StoppableTimer
    {
        private readonly TimeSpan interval;
        private readonly Action callback;

        public StoppableTimer(TimeSpan interval, Action callback)
        {
            this.interval = interval;
            this.callback = callback;
        }

        public void Start()
        {
            Device.StartTimer(interval, () =>
            {
                callback.Invoke();
                return true;
            });
        }
    }
}
