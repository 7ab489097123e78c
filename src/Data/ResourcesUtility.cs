/*
 * Writes save objects as BSON files in the persistent data folder and reads them back, and loads
 * bundled JSON text assets from Resources by world and level index. Both paths share one settings
 * object, so enums and lists behave alike in either format. LoadDataFromBson throws through
 * File.OpenRead when the file is absent; CheckIfDataFileExists tests the same path.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Converters;
using QuavaRa.LevelCreator;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// Save files are BSON in Application.persistentDataPath; bundled data is JSON under
    /// Resources. Enums are written and read as their names.
    /// </summary>
    public static class ResourcesUtility
    {
        #region Fields

        // Replace keeps lists filled by a constructor (PlayerData.UnlockedCharacters) from being
        // appended to when a save is read back.
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new StringEnumConverter() }
        };

        #endregion

        #region Public Methods

        public static bool CheckIfDataFileExists(string name, string extension)
        {
            return File.Exists(GetDataFilePath(name, extension));
        }

        public static T LoadDataFromBson<T>(string name, string extension)
        {
            using (FileStream stream = File.OpenRead(GetDataFilePath(name, extension)))
            using (BsonDataReader reader = new BsonDataReader(stream))
            {
                // A serializer is built from the shared settings on each call, and the BSON root
                // is read as T.
                return JsonSerializer.Create(_settings).Deserialize<T>(reader);
            }
        }

        public static void SaveDataToBson<T>(T data, string name, string extension)
        {
            // Does nothing if the folder already exists; File.Create below would throw if it were
            // missing.
            Directory.CreateDirectory(Application.persistentDataPath);

            // File.Create truncates an existing file, so each save replaces the previous one
            // whole.
            using (FileStream stream = File.Create(GetDataFilePath(name, extension)))
            using (BsonDataWriter writer = new BsonDataWriter(stream))
            {
                JsonSerializer.Create(_settings).Serialize(writer, data);
            }
        }

        /// <summary>
        /// A fresh save object; the caller writes it with SaveDataToBson.
        /// </summary>
        public static T CreateDataFile<T>() where T : new()
        {
            return new T();
        }

        public static WorldSaveData LoadPredefinedSaveData(GameScenes world)
        {
            // Concatenating the enum uses its name, e.g. GameScenes.Forest gives SaveData/Forest,
            // a Resources path without extension.
            return LoadJson<WorldSaveData>("SaveData/" + world);
        }

        public static Level LoadLevel(GameScenes world, int index)
        {
            // For example, Castle and 3 give Levels/Castle/3.
            return LoadJson<Level>("Levels/" + world + "/" + index);
        }

        public static AnimatorOverrideController LoadCharacterAnimator(Character character)
        {
            return Resources.Load<AnimatorOverrideController>("Characters/" + character);
        }

        #endregion

        #region Private Methods

        private static string GetDataFilePath(string name, string extension)
        {
            // For example, name PlayerData and extension dat give PlayerData.dat inside
            // persistentDataPath.
            return Path.Combine(Application.persistentDataPath, name + "." + extension);
        }

        private static T LoadJson<T>(string path)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);

            if (asset == null)
            {
                // A missing asset throws here instead of yielding a null or default object.
                throw new FileNotFoundException("Resource not found: " + path);
            }

            return JsonConvert.DeserializeObject<T>(asset.text, _settings);
        }

        #endregion
    }
}
