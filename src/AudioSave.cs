/*
 * Stores one mute flag in a JSON file under the persistent data path. Start reads the flag and
 * shows or hides the Audio object to match, and AudioMute flips the flag, updates the object and
 * saves the file. The flag is static, so all instances share it and it keeps its value across
 * scene loads in one session.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using System;

public class AudioSave : MonoBehaviour
{

    [Serializable]
    public class MuteData
    {
        public bool Mute;
    }

    public static bool Mute = false;

    public GameObject Audio;

    void Start()
    {
        // If reading fails, for example when no file exists yet, the current Mute value is written
        // out so later loads find a file.
        try
        {
            LoadData();
        }
        catch (Exception)
        {
            SaveData();
        }

        if (Mute)
        {
            Audio.SetActive(false);
        }
        else
        {
            Audio.SetActive(true);
        }
    }

    public void AudioMute()
    {
        if (Mute)
        {
            Audio.SetActive(true);
            Mute = false;
            SaveData();
        }
        else
        {
            Audio.SetActive(false);
            Mute = true;
            SaveData();
        }
    }

    public void SaveData()
    {
        MuteData data = new MuteData();
        data.Mute = Mute;

        File.WriteAllText(Application.persistentDataPath + "/AudioInfo.dat", JsonUtility.ToJson(data));
    }

    public void LoadData()
    {
        string json = File.ReadAllText(Application.persistentDataPath + "/AudioInfo.dat");
        if (!string.IsNullOrEmpty(json))
        {
            MuteData data = JsonUtility.FromJson<MuteData>(json);
            Mute = data.Mute;
        }
        else
        {
            // An empty file is replaced by one holding false and read again; the second read finds
            // text, so this recursion stops after one level.
            Mute = false;
            SaveData();
            LoadData();
        }
    }
}
