using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System;

/// <summary>
/// Keeps the clear count in a JSON file in persistentDataPath. StageButtonActivation shows the
/// stage buttons up to it.
/// </summary>
public class ClearSave : MonoBehaviour
{

    [Serializable]
    public class ClearData
    {
        public int clearCount;
    }

    /// <summary>
    /// Static, so the count is shared by the title and the stage scenes. The title is build index
    /// 0 and stage k is build index k + 1, so clearing stage 0 shows the button of stage 1.
    /// </summary>
    public static int clearCount = 0;

    /// <summary>
    /// Runs in Awake so the count is loaded before StageButtonActivation.Start reads it.
    /// </summary>
    private void Awake()
    {
        // Any load failure, such as a missing file or bad JSON, writes the current count.
        try
        {
            LoadData();
        }
        catch (Exception)
        {
            SaveData();
        }
    }

    void Update()
    {
        // A cleared stage raises the count to its build index and saves it.
        if (GameManager.stageClear && SceneManager.GetActiveScene().buildIndex > clearCount)
        {
            clearCount = SceneManager.GetActiveScene().buildIndex;
            SaveData();
        }
    }

    public void SaveData()
    {
        ClearData data = new ClearData();
        data.clearCount = clearCount;

        File.WriteAllText(Application.persistentDataPath + "/ClearInfo.dat", JsonUtility.ToJson(data));
    }

    public void LoadData()
    {
        string json = File.ReadAllText(Application.persistentDataPath + "/ClearInfo.dat");
        ClearData data = JsonUtility.FromJson<ClearData>(json);
        clearCount = data.clearCount;
    }
}
