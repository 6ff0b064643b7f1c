// Stand-in for the Unity engine: UnityEngine.SystemInfo. The device's id is made once and kept in
// the save folder, so each save folder is one device.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Player.SavePath, "device-id.txt");
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(Player.SavePath);
                    File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(path).Trim();
            }
        }
    }
}
