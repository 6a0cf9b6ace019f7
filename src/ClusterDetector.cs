/*
 * Tracks which map cluster the player is looking at, and reacts when that cluster changes. On a
 * timer it casts a ray from castTransform, then picks the nearest spot whose trigger range
 * contains the hit point. Entering a cluster shows that cluster's spine, tints the world and sets
 * the home button. Leaving all spots hides the spine, may revert the tint and shows the button.
 * lastSpot and hidden persist between casts so each transition fires once.
 */
using System.Collections.Generic;

using UnityEngine;

public class ClusterDetector : MonoBehaviour
{
	#region Private Fields

	public static ClusterDetector Instance;
	public Transform castTransform;
	public LayerMask hitOnLayers;
	GoToLastClusterButton homeButton;
	public List<Spot> spots;
	internal ClusterID currentCluster;
	private bool hidden = false;
	public float updateTime;
	private float timer;
	public static Vector3 Pointer;

	#endregion

	#region ----- Monobehaviour -----

	private void Awake()
	{
		// Singleton: any later instance destroys its own GameObject.
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void Start()
	{
		spots = WorldManager.Instance.GetAllSpots();

		if (homeButton == null && HUD.Instance != null)
		{
			homeButton = HUD.Instance.homeButton.GetComponent<GoToLastClusterButton>();
		}
	}

	private void Update()
	{
		// Because && binds tighter than ||, this reads as (intro done and input unlocked) or
		// overrideClusterDetector. A cast runs when the timer reaches zero, so updateTime 0.2
		// gives about five casts a second. The first frame casts at once because timer starts at
		// 0.
		if (SaveAndLoadProxy.Instance.LoadInt("IntroAnimationDone", -1) != -1 && !WorldManager.UserInputLocked || overrideClusterDetector)
		{
			if (timer > 0)
			{
				timer -= Time.deltaTime * 1f;
			}

			if (timer <= 0)
			{
				timer = updateTime;
				CastRay();
			}
		}
	}

	#endregion

	#region ----- Cluster Detection on Scroll -----
	public static bool revertColor = true;
	private void CastRay()
	{
		Ray ray = new Ray(castTransform.position, castTransform.forward * 100);
		RaycastHit hit;
		hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit, 50f, hitOnLayers))
		{
			Spot closestSpot = null;
			// Zero means no candidate yet. A spot qualifies only if the hit point lies within that
			// spot's own triggerDistance.
			float closestDistance = 0f;
			for (int i = 0; i < spots.Count; i++)
			{
				// With revertColor off, NotoriousSpot entries are ignored and Pointer is not
				// updated by them.
				if (!revertColor && spots[i].spotType == SpotType.NotoriousSpot) continue;
				float spotDistance = Vector3.Distance(spots[i].transform.position, hit.point);
				Pointer = hit.point;
				if(spotDistance < spots[i].triggerDistance)
				{
					if (closestDistance == 0 || spotDistance < closestDistance)
					{ 
						closestDistance = spotDistance;
						closestSpot = spots[i];
					}
				}
			}
			
				// Fires when the nearest spot is in a different cluster from the last one, or when
				// a spot appears after none. Staying inside one cluster changes nothing.
				if ((closestSpot != null && lastSpot != null && closestSpot.clusterId != lastSpot.clusterId)
				    || (lastSpot == null && closestSpot != null))
				{
					lastSpot = closestSpot;
					hidden = false;
					currentCluster = closestSpot.clusterId;
					ClusterAnimationManager.Instance.ShowClusterSpine(WorldManager.Instance.GetCluster(currentCluster));
					WorldManager.Instance.ChangeWorldColor(currentCluster, 0.5f);
					if (homeButton == null && HUD.Instance != null)
					{
						homeButton = HUD.Instance.homeButton.GetComponent<GoToLastClusterButton>();
					}

					// While a cluster animation runs, the button is left alone. Otherwise it is
					// shown only if the seen cluster differs from the active one.
					if (!ClusterAnimationManager.IsActive)
					{
						if (WorldManager.Instance.GetActiveCluster() != currentCluster)
						{
							if (!homeButton.gameObject.activeSelf)
							{
								homeButton.gameObject.SetActive(true);
								homeButton.Show();
							}
							else
							{
								homeButton.Show();
							}
						}
						else
						{
							homeButton.Hide();
						}
					}
				}
				else if (closestSpot == null || lastSpot.clusterId != currentCluster)
				{
					lastSpot = null;
					// hidden makes the hide steps run once per departure, until entering a cluster
					// clears it.
					if (!hidden)
					{
						hidden = true;
						ClusterAnimationManager.Instance.HideLastSpine();
						if (revertColor) 
							WorldManager.Instance.RevertWorldColor(0.5f);

						if (!ClusterAnimationManager.IsActive)
						{
							if (homeButton == null && HUD.Instance != null)
							{
								homeButton = HUD.Instance.homeButton.GetComponent<GoToLastClusterButton>();
							}

							if (!homeButton.gameObject.activeSelf)
							{
								homeButton.gameObject.SetActive(true);
								homeButton.Show();
							}
							else
							{
								homeButton.Show();
							}

						}
						
					}
				}
			

		}
	}

	public static bool overrideClusterDetector;
	private Spot lastSpot;
	#endregion
}
