using System;
using System.IO;
using UnityEngine;

namespace Interface
{
    /// <summary>
    /// The login screen. CreateUpdaterLock postpones the updater: updater.lock in the launcher's
    /// folder holds the date of the next check, written as UpdateManager.OpenIn does.
    /// </summary>
    public class LoginPanel : MonoBehaviour
    {
        public static void CreateUpdaterLock(int days)
        {
            DateTime nextDate = DateTime.Now.AddDays(days);
            File.WriteAllText(new DirectoryInfo(Application.dataPath).Parent.FullName + "/updater.lock", nextDate.Day + "/" + nextDate.Month + "/" + nextDate.Year);
        }
    }
}
