/*
 * Serves per-cluster colors from a ScriptableObject asset holding one ClusterData per ClusterID,
 * plus two standalone spot colors. Instance loads the asset named "ClusterManager" from Resources
 * on first use and caches it. Each color getter indexes the list by the ClusterID's integer value.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClusterManager : ScriptableObject {
    protected static ClusterManager _Instance;

    [SerializeField]
    private List<ClusterData> _clusters;

    [Space]
    [SerializeField]
    private Color _notoriousSpotColor;
    [SerializeField]
    private Color _dailyChallengeSpotColor;

    public static ClusterManager Instance {
        get {
            if (_Instance == null) {
                // The "as" cast yields null if the asset is missing or of another type, and the
                // next access tries to load again.
                _Instance = Resources.Load("ClusterManager") as ClusterManager;
            }
            return _Instance;
        }
    }

    public Color GetLandColorOfCluster(ClusterID id) {
        return _clusters[(int)id].LandColor;
    }

    public Color GetSeaColorOfClusterId(ClusterID id) {
        return _clusters[(int)id].SeaColor;
    }

    public Color GetHaloColorOfClusterId(ClusterID id) {
        return _clusters[(int)id].HaloColor;
    }
    
    public Color GetSpotColorOfClusterId(ClusterID id) {
        return _clusters[(int)id].SpotColor;
    }
    
    public Color GetTableColorOfClusterId(ClusterID id) {
        return _clusters[(int)id].TableColor;
    }
    
    public Color GetPokerBackgroundColorOfClusterId(ClusterID id) {
        return _clusters[(int)id].PokerBackgroundColor;
    }
    
    public Color GetNotoriousSpotColor() {
        return _notoriousSpotColor;
    }

    public Color GetDailyChallengeSpotColor() {
        return _dailyChallengeSpotColor;
    }

    /// <summary>
    /// Rebuilds the list with one black-colored entry per enum name, discarding any colors set so
    /// far. Example: three ClusterID names give entries for 0, 1 and 2.
    /// </summary>
    public void LoadClusterData() {
        _clusters.Clear();
        
        int numElements = System.Enum.GetNames(typeof(ClusterID)).Length;

        for (int i = 0; i < numElements; i++) {
            ClusterData newClusterData = new ClusterData();
            newClusterData.Cluster = (ClusterID)i;

            _clusters.Add(newClusterData);
        }
    }

    /// <summary>
    /// Creates an empty list on first access if none was serialized.
    /// </summary>
    public List<ClusterData> Clusters {
        get {
            if (_clusters == null) {
                _clusters = new List<ClusterData>();
            }
            
            return _clusters;
        }
        set => _clusters = value;
    }
}
