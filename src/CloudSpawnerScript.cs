/*
 * Spawns clouds on a repeating timer from a random screen edge, using the WaveSettings entry at
 * LevelScript.main.WaveNo. Each cloud is placed where a viewport ray meets the player's spawn
 * plane. It is then aimed at the player or the screen centre, or set to home, with a speed that
 * falls as the cloud gets bigger.
 */
using UnityEngine;

public class CloudSpawnerScript : MonoBehaviour
{
    [Header("Object References")]
    public GameObject Player;
    Plane SpawnPlane;
    Vector2 SpawnPos;
	public GameObject Cloud;
	[Header("Cloud Spawner Settings")]
	public SpawnSettings[] WaveSettings;

    void SpawnCloud()
    {
        // Integer Range excludes 4, so the edge index is 0 to 3; each value picks one viewport
        // side and a random point along it.
        int GenEdge = UnityEngine.Random.Range(0, 4);
        float xToSpawn = 0;
        float yToSpawn = 0;
        switch (GenEdge)
        {
            case 0:
                xToSpawn = UnityEngine.Random.Range(0f, 1f);
                yToSpawn = 0;
                break;
            case 1:
                xToSpawn = 1;
                yToSpawn = UnityEngine.Random.Range(0f, 1f);
                break;
            case 2:
                xToSpawn = UnityEngine.Random.Range(0f, 1f);
                yToSpawn = 1f;
                break;
            case 3:
                xToSpawn = 0f;
                yToSpawn = UnityEngine.Random.Range(0f, 1f);
                break;
        }
        // The components are passed as (yToSpawn, xToSpawn), so case 0 gives viewport point (0, r)
        // on the left edge; each case still lands on an edge.
        SpawnPos = new Vector2(yToSpawn, xToSpawn);
        SpawnPlane = Player.GetComponent<PlayerScript>().GetSpawnPlane();
        Ray ray = Camera.main.ViewportPointToRay(SpawnPos);
        float RaycastDistance;
        // The out value is the distance along the ray to the spawn plane, and the point at that
        // distance becomes the cloud's position.
        SpawnPlane.Raycast(ray, out RaycastDistance);
        GameObject newCloud = Instantiate(Cloud);
        // Integer Range excludes the max, so sizes run from 1 to MaxCloudSize - 1.
        int size = UnityEngine.Random.Range(1, WaveSettings[LevelScript.main.WaveNo].MaxCloudSize);
		newCloud.GetComponent<CloudScript>().startsize = size;
        newCloud.transform.position = ray.GetPoint(RaycastDistance);

		Vector3 targetPos = Player.transform.position;

		if (WaveSettings [LevelScript.main.WaveNo].CloudType == CloudTarget.Homing) {
			newCloud.GetComponent<CloudScript> ().Homing = true;
		}

		if (WaveSettings [LevelScript.main.WaveNo].CloudType == CloudTarget.Center) {
			Ray centreRay = Camera.main.ViewportPointToRay (new Vector2 (0.5f, 0.5f));
			float centreRayCastDist;
			SpawnPlane.Raycast (centreRay, out centreRayCastDist);
			targetPos = centreRay.GetPoint (centreRayCastDist);
		}

		// Speed is CloudSpeed divided by size; for example, CloudSpeed 6 gives speed 6 at size 1
		// and speed 2 at size 3. Homing clouds also get this velocity, but their Update overwrites
		// it every frame.
		newCloud.GetComponent<Rigidbody> ().velocity = WaveSettings[LevelScript.main.WaveNo].CloudSpeed/size * Vector3.Normalize(targetPos-newCloud.transform.position);
    }

	public void StartSpawning()
	{
		// The spawn interval is fixed from the wave that is current at this call; a new wave's
		// rate applies only after StopSpawning and another StartSpawning.
		InvokeRepeating("SpawnCloud", 0f, WaveSettings[LevelScript.main.WaveNo].SpawnRateInSeconds);
	}

	public void StopSpawning(bool destroyAllClouds)
	{
		CancelInvoke ("SpawnCloud");
		// When asked, it also destroys every object tagged Cloud, and each one lowers CloudCount
		// in its OnDestroy.
		if (destroyAllClouds) {
			GameObject[] clouds = GameObject.FindGameObjectsWithTag ("Cloud");
			foreach (GameObject cloud in clouds) {
				Destroy (cloud);
			}
		}
	}
}
