using System;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Helper
{
    /// <summary>
    /// Files the game writes beside the save.
    /// </summary>
    public static class Storage
    {
        /// <summary>
        /// Writes a dungeon log to dungeon_logs/NAME_TIME.txt in the save folder.
        /// </summary>
        public static void SaveDungeonLog(string log, string name)
        {
            string folder = Path.Combine(Application.persistentDataPath, "dungeon_logs");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt"), log);
        }
    }
}
