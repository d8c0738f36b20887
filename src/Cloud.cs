using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Cloud save of the options screen. The Play Games requests go through GooglePlayServicesCloud
/// (slot "FilenameSaved"); GooglePlayServicesSavedGames guards each save and load with its timeout
/// and records the last save time. The data uses the layout GooglePlayServicesSavedGames reads: the
/// save date, then an Int32 length with the store bytes, then an Int32 length with the
/// configuration bytes.
/// </summary>
public class Cloud : MonoBehaviour
{
    private static Cloud _instance;

    private GooglePlayServicesCloud _cloud;
    private GooglePlayServicesSavedGames _savedGames;

    // Filled by CheckSavedData and applied by DeserializeData.
    private string _lastSave;
    private byte[] _storeData;
    private byte[] _configurationData;

    /// <summary>
    /// Looked up in the scene, or created on a new object kept across scene loads.
    /// </summary>
    public static Cloud Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Cloud>();
                if (_instance == null)
                {
                    GameObject go = new GameObject("Cloud");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<Cloud>();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        _cloud = GetComponent<GooglePlayServicesCloud>();
        if (_cloud == null)
        {
            _cloud = gameObject.AddComponent<GooglePlayServicesCloud>();
        }
        _savedGames = GetComponent<GooglePlayServicesSavedGames>();
        if (_savedGames == null)
        {
            _savedGames = gameObject.AddComponent<GooglePlayServicesSavedGames>();
        }
    }

    /// <summary>
    /// Opens the slot and downloads the saved data. Calls back with the save date as text, or
    /// with false and null when the slot cannot be opened or the data cannot be read.
    /// </summary>
    public void CheckSavedData(Action<bool, string> callback)
    {
        _cloud.OpenSavedGame(delegate (bool opened, TimeSpan playedTime, string description)
        {
            if (!opened)
            {
                callback(false, null);
                return;
            }

            _savedGames.LoadSavedGame(delegate (bool loaded)
            {
                callback(loaded, loaded ? _lastSave : null);
            });
            _cloud.LoadGameData(delegate (byte[] data)
            {
                ReadSavedData(data);
                _savedGames.SendMessage("loadCallback", data);
            });
        });
    }

    /// <summary>
    /// Keeps the parts of the downloaded data for DeserializeData, dropping those of an earlier
    /// download. Empty data is left for GooglePlayServicesSavedGames to report as a failure.
    /// </summary>
    private void ReadSavedData(byte[] data)
    {
        _lastSave = null;
        _storeData = null;
        _configurationData = null;
        if (data != null && data.Length > 0)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(data));

            DateTime date = Configuration.Instance.DateTimeParse(reader.ReadString());
            _lastSave = date.ToString("g", Configuration.Instance.currentCulture);
            _storeData = reader.ReadBytes(reader.ReadInt32());
            _configurationData = reader.ReadBytes(reader.ReadInt32());

            reader.Close();
        }
    }

    /// <summary>
    /// Writes the current data to the slot, with the total play time and the save date as its
    /// description.
    /// </summary>
    public void SaveGame(Action<bool> callback)
    {
        string date = Configuration.Instance.DateTimeUnParse(DateTime.Now);

        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);

        writer.Write(date);
        byte[] storeData = ZombieStore.instance.SerializeInventory();
        writer.Write(storeData.Length);
        writer.Write(storeData);
        byte[] configurationData = Configuration.Instance.SerializeToByteArray();
        writer.Write(configurationData.Length);
        writer.Write(configurationData);
        writer.Flush();

        _savedGames.Save(delegate (bool success)
        {
            callback(success);
        });
        _cloud.SaveGame(stream.ToArray(), Configuration.Instance.getTotalPlayedTime(), date, delegate (bool success)
        {
            _savedGames.SendMessage("saveCallback", success);
        });
    }

    /// <summary>
    /// Applies the data CheckSavedData downloaded. The caller saves the store afterwards.
    /// </summary>
    public void DeserializeData()
    {
        if (_storeData != null)
        {
            ZombieStore.instance.DeserializeInventory(_storeData);
        }
        if (_configurationData != null)
        {
            Configuration.Instance.Deserialize(_configurationData);
        }
    }

    public void ShowSavedGames()
    {
        _cloud.ShowSavedGames();
    }
}
