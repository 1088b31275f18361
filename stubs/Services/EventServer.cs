// Stand-in for the event server: the current event and its time left come from the settings
// GAME_EVENT (a name of Assets.Scripts.Events) and GAME_EVENT_SECONDS. There is none by default.
using System;

namespace Assets.Scripts.Data
{
    public static class EventServer
    {
        public static Events GetCurrentEvent(out long secondsLeft)
        {
            Enum.TryParse(Environment.GetEnvironmentVariable("GAME_EVENT"), true, out Events current);
            long.TryParse(Environment.GetEnvironmentVariable("GAME_EVENT_SECONDS"), out secondsLeft);
            if (current != Events.None && secondsLeft <= 0)
            {
                secondsLeft = 7 * 24 * 3600;
            }

            return current;
        }
    }
}
