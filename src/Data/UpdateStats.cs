using System;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The clock and the event the event server announces. The event ends when its time is up.
    /// </summary>
    public static class UpdateStats
    {
        private static Events serverEvent;
        private static long eventEnd;

        /// <summary>
        /// Time left to spend the currency of an event that has ended, in ms.
        /// </summary>
        public static long TimeTillEventRemoved;

        public static Events CurrentEvent => TimeLeftForEvent > 0 ? serverEvent : Events.None;

        /// <summary>
        /// In seconds.
        /// </summary>
        public static long TimeLeftForEvent => Math.Max(0, (eventEnd - CurrentTimeMillis()) / 1000);

        public static long CurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Asks the event server for the current event and its time left.
        /// </summary>
        public static void LoadEvent()
        {
            serverEvent = EventServer.GetCurrentEvent(out long secondsLeft);
            eventEnd = CurrentTimeMillis() + secondsLeft * 1000;
        }
    }
}
