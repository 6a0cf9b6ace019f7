/*
 * Holds one cluster's land, sea, halo, spot, table and poker background colors, each black by
 * default, together with the ClusterID the entry belongs to. Each property reads and writes its
 * private serialized field directly, so inspector edits and code changes share the same storage.
 */
using System;
using UnityEngine;

[Serializable]
public class ClusterData {
    /// <summary>
    /// ClusterManager.LoadClusterData sets this to the entry's list index, which is what lookups by
    /// (int)id depend on.
    /// </summary>
    [SerializeField] private ClusterID cluster;
    [SerializeField] private Color     landColor = Color.black;
    [SerializeField] private Color     seaColor  = Color.black;
    [SerializeField] private Color     haloColor = Color.black;
    [SerializeField] private Color     spotColor = Color.black;
    [SerializeField] private Color     tableColor = Color.black;
    [SerializeField] private Color pokerBackgroundColor = Color.black;

    public ClusterID Cluster {
        get => cluster;
        set => cluster = value;
    }

    public Color LandColor {
        get => landColor;
        set => landColor = value;
    }

    public Color SeaColor {
        get => seaColor;
        set => seaColor = value;
    }

    public Color HaloColor {
        get => haloColor;
        set => haloColor = value;
    }

    public Color SpotColor {
        get => spotColor;
        set => spotColor = value;
    }

    public Color TableColor {
        get => tableColor;
        set => tableColor = value;
    }

    public Color PokerBackgroundColor {
        get => pokerBackgroundColor;
        set => pokerBackgroundColor = value;
    }
}
