/*
 * Keeps the anti-cheat state in one scene-persistent component and writes it to storage on every
 * change. Awake loads the saved DetectionData, keeps the first instance alive across scenes and
 * destroys later copies. Each property setter updates one field and saves at once, so callers
 * never save it themselves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DetectionCheck : MonoBehaviour
{
    /// <summary>
    /// First surviving instance; later copies destroy their GameObject in Awake.
    /// </summary>
    private static DetectionCheck _instance;
    private DetectionData m_DetectionData;

    const string SAVE_KEY_DETECTION = "DetectionData";

    public DetectionCheck()
    {
    }

    private void Awake()
    {
        // Load runs before the duplicate check, so even a copy that is about to be destroyed reads
        // the save.
        Load();
        if (!_instance)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }

    public static DetectionCheck Instance
    {
        get
        {
            return _instance;
        }
    }
    //Get Set
    public long DetectionDatacooldownEndTime
    {
        get => m_DetectionData.cooldownEndTime;
        set
        {
            m_DetectionData.cooldownEndTime = value;
            Save();
        }
    }

    //Get Set
    public int DetectionDatarealtimeWhenBanned
    {
        get => m_DetectionData.realtimeWhenBanned;
        set
        {
            m_DetectionData.realtimeWhenBanned = value;
            Save();
        }
    }

    //Get Set
    public bool DetectionDatadetectionFound
    {
        get => m_DetectionData.detectionFound;
        set
        {
            m_DetectionData.detectionFound = value;
            Save();
        }
    }

    //Get Set
    public bool DetectionDataplayerIsBanned
    {
        get => m_DetectionData.playerIsBanned;
        set
        {
            m_DetectionData.playerIsBanned = value;
            Save();
        }
    }

    public void OnTimeCheatDetection()
    {
        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> OnTimeCheatDetection");
        // Marks a pending detection. DetectionManager acts on it at the next scene load or game
        // activation outside the StartScreen scene.
        m_DetectionData.detectionFound = true;
        Save();
    }

    private void Load()
    {
        string jsonProgress = Singleton<SaveAndLoadProxy>.Instance.Load(SAVE_KEY_DETECTION);

        //If there is no save data, create it
        if (string.IsNullOrEmpty(jsonProgress)){
            CreateNewDetectionData();
        }
        else{
            m_DetectionData = JsonUtility.FromJson<DetectionData>(jsonProgress);
            if (m_DetectionData == null) {
                CreateNewDetectionData();
            }
        }
    }

    private void CreateNewDetectionData() {
        m_DetectionData = new DetectionData();
    }

    private void Save() {
        string jsonProgress = JsonUtility.ToJson(m_DetectionData);
        Singleton<SaveAndLoadProxy>.Instance.Save(SAVE_KEY_DETECTION, jsonProgress);
    }

    private void ResetProgress() {
        // Replaces the state with defaults and persists them.
        CreateNewDetectionData();
        Save();
    }
}
