using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using QualeMex.Assets.Scripts.GameData.Base;
using UnityEngine;

namespace QualeMex.Assets.Scripts.Utilities
{
    /// <summary>
    /// Conversions, local save files and small helpers shared by the game's scripts.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// The whole amount: the mantissa times 1000 to the power of the level, rounded.
        /// </summary>
        public static int ConvertMoneyDataToInt(BaseNumberData data)
        {
            double value = data.Number;
            for (var i = 0; i < data.Level; i++)
            {
                value *= 1000;
            }
            return (int)Math.Round(value);
        }

        /// <summary>
        /// Local time of a Unix time in milliseconds.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
        {
            return DateTime.UnixEpoch.AddMilliseconds(unixTimeStamp).ToLocalTime();
        }

        /// <summary>
        /// Unix time in milliseconds.
        /// </summary>
        public static long ConvertToUnixTime(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - DateTime.UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// Writes the data as JSON to a file named after its type in the persistent data folder.
        /// </summary>
        public static void SaveToLocal<T>(T data)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath(typeof(T).Name, Application.persistentDataPath), JsonUtility.ToJson(data));
        }

        /// <summary>
        /// Reads the file SaveToLocal wrote; a new T when there is none.
        /// </summary>
        public static T LoadFromLocal<T>() where T : new()
        {
            var path = FilePath(typeof(T).Name, Application.persistentDataPath);
            var data = File.Exists(path) ? JsonUtility.FromJson<T>(File.ReadAllText(path)) : default(T);
            return data == null ? new T() : data;
        }

        public static void Remove(string name, string path)
        {
            File.Delete(FilePath(name, path));
        }

        private static string FilePath(string name, string folder)
        {
            return Path.Combine(folder, name + ".json");
        }

        /// <summary>
        /// The messages of the task's exceptions, one a line.
        /// </summary>
        public static string GetErrorString(this Task task)
        {
            if (task.IsCanceled)
            {
                return "Canceled";
            }
            return task.Exception == null ? string.Empty : string.Join("\n", task.Exception.Flatten().InnerExceptions.Select(e => e.Message));
        }

        public static string GenerateRandomPW(int length)
        {
            return RandomNumberGenerator.GetString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", length);
        }

        /// <summary>
        /// SHA-1 of the UTF-8 text, in hexadecimal.
        /// </summary>
        public static string GenerateSHA1(string text)
        {
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>
        /// Seconds as "mm:ss".
        /// </summary>
        public static string ToTimeFormat(int seconds)
        {
            return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }
    }
}
