using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Game log, written to the engine's log.
    /// </summary>
    public static class Log
    {
        public static void Info(string message)
        {
            Debug.Log(message);
        }

        public static void Error(string message)
        {
            Debug.Log("Error: " + message);
        }
    }
}
