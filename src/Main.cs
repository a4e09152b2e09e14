using UnityEngine;

/// <summary>
/// The player's data and the level table. One object is kept across scenes; the levels are read
/// once from Resources/LevelData, so a win's stars and unlocks are seen later.
/// </summary>
public class Main : MonoBehaviour
{
    [System.Serializable]
    public class UserData
    {
        public int nowlevel = 1;
        public string nowcar = "Motorcycle";
        public int money;
    }

    [System.Serializable]
    public class LevelTable
    {
        public GameDataEditor.GDELevelDataData[] levels;
    }

    static Main sington;

    public UserData userData = new UserData();
    public LevelTable levelTable;

    public static Main Sington()
    {
        if (sington == null)
        {
            GameObject go = new GameObject("Main");
            DontDestroyOnLoad(go);
            sington = go.AddComponent<Main>();
            sington.levelTable = JsonUtility.FromJson<LevelTable>(Resources.Load<TextAsset>("LevelData").text);
        }
        return sington;
    }

    public UserData GetUserData()
    {
        return userData;
    }

    /// <summary>
    /// Levels are numbered from 1. A level that does not exist gives null.
    /// </summary>
    public GameDataEditor.GDELevelDataData GetNowLevelData(int level)
    {
        if (level < 1 || level > levelTable.levels.Length)
        {
            return null;
        }
        return levelTable.levels[level - 1];
    }
}
