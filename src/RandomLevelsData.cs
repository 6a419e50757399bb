/*
 * Saves and loads levels as JSON Lines, one JsonUtility object per line. Save writes to a
 * project-relative Resources path, and Load reads the same file back as the RandomLevels
 * TextAsset.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RandomLevelsData {
    const string dataName = "RandomLevels";
    const string dataExtension = ".json";

    public static void Save(List<RandomLevel> levels) {
        // This name must equal dataName plus dataExtension, or Load will not find the saved file.
        string filePath = "Assets/Resources/RandomLevels.json";

        using (StreamWriter writer = File.CreateText(filePath)) {
            levels.ForEach(delegate (RandomLevel level) {
                writer.WriteLine(JsonUtility.ToJson(level));
            });
        }
    }

    public static List<RandomLevel> Load() {
        TextAsset t = Resources.Load<TextAsset>(dataName);

        if (null == t) {
            // A missing asset yields an empty list rather than null.
            return new List<RandomLevel>();
        }

        MemoryStream stream = new MemoryStream(t.bytes);
        List<RandomLevel> levels = new List<RandomLevel>();
        string content;
        using (StreamReader reader = new StreamReader(stream)) {
            // Each line is parsed on its own, so the file must hold exactly one JSON object per
            // line.
            while ((content = reader.ReadLine()) != null) {
                levels.Add(JsonUtility.FromJson<RandomLevel>(content));
            }
        }

        return levels;
    }
}
