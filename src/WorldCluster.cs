/*
 * Holds a cluster's spot list and its main spot. GetSpots adds or removes the main spot to match
 * the flag and then returns that same stored list, not a copy. Each call therefore changes what
 * later callers see, and a list returned earlier is modified as well.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldCluster : MonoBehaviour
   {
       [SerializeField]
       private List<Spot> spots;

       [SerializeField]
       private Spot mainSpot;

       public ClusterID clusterId;

       public string clusterDisplayName;

       public List<Spot> GetSpots(bool includeMainSpot)
       {
           // With the flag false, the main spot is removed if present. With the flag true, it is
           // appended only if missing, so it is never added twice.
           if (spots.Contains(mainSpot) && !includeMainSpot)
           {
               spots.Remove(mainSpot);
           }
           else if (!spots.Contains(mainSpot))
           {
               if (includeMainSpot)
               {
                   spots.Add(mainSpot);
               }
           }

           return spots;
       }

       public void AddSpot(Spot spotGiven)
       {
           // The list is created on first add when none was serialized.
           if (spots == null)
           {
               spots = new List<Spot>();
           }
           spots.Add(spotGiven);
       }

       public Spot GetMainSpot()
       {
           return mainSpot;
       }

       public void SetMainSpot(Spot spotGiven)
       {
           mainSpot = spotGiven;
       }

   }
