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
        /// Time left to spend the currency of an event that has ended, in ms: the 7 days after its
        /// end; 0 while it runs or when none was announced, negative once the 7 days are over.
        /// </summary>
        public static long TimeTillEventRemoved => serverEvent == Events.None || TimeLeftForEvent > 0 ? 0 : eventEnd + 7 * 24 * 3600000L - CurrentTimeMillis();

        public static Events CurrentEvent => TimeLeftForEvent > 0 ? serverEvent : Events.None;

        /// <summary>
        /// In seconds; negative once the event is over.
        /// </summary>
        public static long TimeLeftForEvent => (eventEnd - CurrentTimeMillis()) / 1000;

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
