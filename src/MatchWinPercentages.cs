/// <summary>
/// Gives the percentage of the chip prize pool paid to places 1 to 3, chosen by cluster and player
/// count. Each cluster table lists ascending player-count thresholds with the first-place
/// percentage. Places 2 and 3 are scaled from that percentage using the same 50/35/15 ratio as the
/// template.
/// </summary>
public class MatchWinPercentages
{
    /// <summary>
    /// Only the ratios matter: place 2 gets 35/50 = 0.7 and place 3 gets 15/50 = 0.3 of the row's
    /// first-place value.
    /// </summary>
    private static readonly float[] _placementPercentagesTemplate = { 50, 35, 15 };

    /// <summary>
    /// One table per cluster, indexed by cluster id minus one. Column 0 is the player-count
    /// threshold and column 1 is the first-place percentage; rows are in ascending order of
    /// threshold.
    /// </summary>
    private static readonly float[][,] _winPercentages =
    {
        /*Cluster 1*/
        new float[,]        {
                            {2,     100     },
                            {4,     60      },
                            {5,     60      },
                            {6,     50      },
                            {7,     40      },
                            {8,     20      },
                            {16,    11      },
                            {24,    8       },
                            {32,    6       },
                            {40,    6       },
                            {48,    8       },
                            {56,    8       },
                            {64,    8       },
                            {72,    8       },
                            {80,    8       },
                            {88,    8       },
                            {96,    10      },
                            {104,   10      },
                            {112,   10      },
                            {120,   10      },
                            },
        /*Cluster 2*/
        new float[,]        {
                            {2,     100     },
                            {4,     50      },
                            {5,     40      },
                            {6,     40      },
                            {7,     40      },
                            {8,     20      },
                            {16,    11      },
                            {24,    8       },
                            {32,    6       },
                            {40,    6       },
                            {48,    8       },
                            {56,    8       },
                            {64,    8       },
                            {72,    8       },
                            {80,    8       },
                            {88,    8       },
                            {96,    10      },
                            {104,   10      },
                            {112,   10      },
                            {120,   10      },
                            },
        /*Cluster 3*/
        new float[,]        {
                            {2,     100     },
                            {4,     40      },
                            {5,     40      },
                            {6,     40      },
                            {7,     40      },
                            {8,     20      },
                            {16,    11      },
                            {24,    8       },
                            {32,    6       },
                            {40,    6       },
                            {48,    8       },
                            {56,    8       },
                            {64,    8       },
                            {72,    8       },
                            {80,    8       },
                            {88,    8       },
                            {96,    10      },
                            {104,   10      },
                            {112,   10      },
                            {120,   10      },
                            },
        /*Cluster 4*/
        new float[,]        {
                            {2,     100     },
                            {4,     40      },
                            {5,     40      },
                            {6,     40      },
                            {7,     40      },
                            {8,     20      },
                            {16,    11      },
                            {24,    8       },
                            {32,    6       },
                            {40,    6       },
                            {48,    8       },
                            {56,    8       },
                            {64,    8       },
                            {72,    8       },
                            {80,    8       },
                            {88,    8       },
                            {96,    10      },
                            {104,   10      },
                            {112,   10      },
                            {120,   10      },
                            },
        /*Cluster 5*/
        new float[,]        {
                            {2,     100     },
                            {4,     40      },
                            {5,     40      },
                            {6,     40      },
                            {7,     40      },
                            {8,     20      },
                            {16,    11      },
                            {24,    8       },
                            {32,    6       },
                            {40,    6       },
                            {48,    8       },
                            {56,    8       },
                            {64,    8       },
                            {72,    8       },
                            {80,    8       },
                            {88,    8       },
                            {96,    10      },
                            {104,   10      },
                            {112,   10      },
                            {120,   10      },
                            },
        /*Cluster 6*/
        new float[,]        {
                            {2,     100     },
                            {4,     40      },
                            {5,     40      },
                            {6,     40      },
                            {7,     40      },
                            {8,     20      },
                            {16,    11      },
                            {24,    8       },
                            {32,    6       },
                            {40,    6       },
                            {48,    8       },
                            {56,    8       },
                            {64,    8       },
                            {72,    8       },
                            {80,    8       },
                            {88,    8       },
                            {96,    10      },
                            {104,   10      },
                            {112,   10      },
                            {120,   10      },
                            },
    };

    /// <summary>
    /// Get Percentage by ClusterID, playerAmount and match placement 
    /// <para>If playerAmount is smaller or equal to current playerCount in array, binds to this value</para>
    /// <para>This function does not bind placement on higher values!</para>
    /// </summary>
    /// <param name="clusterId"></param>
    /// <param name="playerAmount"></param>
    /// <param name="placement"></param>
    /// <returns></returns>
    public static float GetPercentage(int clusterId, int playerAmount, int placement)
    {
        // Places beyond third earn nothing, whatever the cluster or player count.
        if (placement > 3)
        {
            return 0f;
        }

        // A cluster id of 0 is treated as cluster 1 so the index below stays at zero or above.
        if (clusterId == 0) clusterId = 1;
        float[,] clusterToCount = _winPercentages[clusterId - 1];
        // The first row whose threshold is at least the player count is used, which is the
        // smallest bracket covering it. Example: 10 players falls in the 16 row, not the 8 row.
        for (int i = 0; i < clusterToCount.GetLength(0); i++)
        {
            if (clusterToCount[i, 0] >= playerAmount)
            {
                float val = clusterToCount[i, 1];
                // The factor makes first place equal the row's value: with value 20, factor =
                // 20/50 = 0.4.
                float factor = val / _placementPercentagesTemplate[0];
                // Example: cluster 1, 8 players, second place gives 35 × 0.4 = 14%; third place
                // gives 15 × 0.4 = 6%.
                float percent = _placementPercentagesTemplate[placement - 1] * factor;
                return percent;
            }
        }

        // Beyond 120 players the last row of the cluster is used.
        int last = clusterToCount.GetLength(0) - 1;
        // Same scaling with the last row's value; e.g. with value 10, places pay 10%, 7% and 3%.
        return _placementPercentagesTemplate[placement - 1] * (clusterToCount[last, 1] / _placementPercentagesTemplate[0]);
    }

    /// <summary>
    /// Get Percentage by ClusterID, playerAmount and match placement 
    /// <para>If playerAmount is smaller or equal to current playerCount in array, binds to this value</para>
    /// <para>This function does not bind placement on higher values!</para>
    /// </summary>
    /// <param name="clusterId"></param>
    /// <param name="playerAmount"></param>
    /// <param name="placement"></param>
    /// <returns></returns>
    public static float GetPercentage(ClusterID clusterId, int playerAmount, int placement)
    {
        // Converts the enum to its integer value, so cluster values must follow the 1-based table
        // order.
        return GetPercentage((int)clusterId, playerAmount, placement);
    }
}
