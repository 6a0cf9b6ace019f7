/*
 * Caches each player's avatar sprite and avatar string in two dictionaries keyed by player id,
 * reached through a static Instance that is set in Awake and cleared, along with both pools, in
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarPool : MonoBehaviour {

    #region Private Variables
    
    /// <summary>
    /// The last AvatarPool to wake becomes Instance; it is null before any Awake and after
    /// OnDestroy.
    /// </summary>
    private static AvatarPool m_Instance;
    private Dictionary<string, Sprite> m_FacebookAvatarPool = new Dictionary<string, Sprite>();
    private Dictionary<string, string> m_AvatarStringPool = new Dictionary<string, string>();

    #endregion

    #region Public Static Properties
    
    public static AvatarPool Instance {
        get { 
            return m_Instance; 
        }
    }

    #endregion

    #region Unity Lifecycle
    private void Awake() {
        m_Instance = this;
    }

    private void OnDestroy() {
        ClearPool();
        m_Instance = null;
    }
    #endregion
    
    #region Public Methods

    /// <summary>
    /// The first entry for an id wins and later adds are ignored, so the two dictionaries keep the
    /// same keys.
    /// </summary>
    public void AddAvatarToPool(string playerId, Sprite avatar, string avatarString) {
        if (AvatarExistsInPool(playerId)) {
            return;
        }
        m_FacebookAvatarPool.Add(playerId, avatar);
        m_AvatarStringPool.Add(playerId, avatarString);
    }
    
    /// <summary>
    /// Checks only the sprite pool, which holds the same keys as the string pool.
    /// </summary>
    public bool AvatarExistsInPool(string playerId) {
        return m_FacebookAvatarPool.ContainsKey(playerId);
    }
    
    /// <summary>
    /// Scans for a key equal to the id and returns null when none matches.
    /// </summary>
    public Sprite RetrieveFacebookAvatarFromPool(string playerId) {
        foreach (var pair in m_FacebookAvatarPool) {
            if (pair.Key == playerId) {
                return pair.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup as the sprite version; returns null for an unknown id.
    /// </summary>
    public string RetrieveAvatarStringFromPool(string playerId) {
        foreach (var pair in m_AvatarStringPool) {
            if (pair.Key == playerId) {
                return pair.Value;
            }
        }
        return null;
    }

    private void ClearPool() {
        m_FacebookAvatarPool.Clear();
        m_AvatarStringPool.Clear();
    }
    
    #endregion 
}
