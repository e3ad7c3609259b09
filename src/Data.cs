/*
 * Lazily loaded singleton holding the saved highscore as JSON in data.json, a path relative to the
 * process's current directory.
 */
using Newtonsoft.Json;
using System.IO;
using UnityEngine;

[System.Serializable]
public class Data
{
    static Data instance;
    public int highscore;
    public static Data Instance
    {
        get
        {
            // Only the first access reads the file, and later calls reuse the cached object.
            if (instance == null)
            {
                instance = Load();
            }

            return instance;
        }
    }

    public void Save()
    {
        string text = JsonConvert.SerializeObject(this);     
        File.WriteAllText("data.json", text);
    }

    static Data Load()
    {
        if (File.Exists("data.json"))
        {
            return JsonConvert.DeserializeObject<Data>(File.ReadAllText("data.json"));
        }
        // Without a file, a fresh object with highscore 0 is used.
        return new Data();
    }
}
