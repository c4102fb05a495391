/*
 * Drives one cloud enemy: it shrinks while a projectile touches it, then splits into two smaller
 * clouds or vanishes with an explosion, and it damages the player on contact. Start derives a
 * score from startsize and adds it to the shared static CloudCount. OnDestroy subtracts that score
 * again and raises OnCloudDestroy, so the count tracks only clouds still alive. SpawnBaby clones
 * this object and presets the child's fields before the child's Start runs.
 */
using UnityEngine;

public class CloudScript : MonoBehaviour
{
	public int startsize;
	private float size;
	private int CloudScore;
	GameObject Player;
	Transform GunPos;
	Rigidbody rb;

	public bool Homing { get; set; }
	public static event CloudDestroy OnCloudDestroy;
	public delegate void CloudDestroy();
	public static int CloudCount = 0;

	private float sizeMult = 0.3f;

	bool immune = false;

	public Material origMat;
	public Material glowMat;

	public GameObject CloudXplFx;

	[Tooltip("Change in speed of child clouds compared to parent cloud")]
	public float ChildSpeedMultiplier = 1.5f;

	[Header("Homing Settings")]
	public float HomingRiseTime = 1.5f;
	public float InitialHomingSpeed = 6f;

	bool GettingHit;
	float LerpTimePassed;
	float InitialRandMapRotation;

	void Awake ()
	{
		Player = GameObject.FindGameObjectWithTag ("Player");
		GunPos = Player.GetComponent<PlayerScript> ().Gun;
		rb = GetComponent<Rigidbody> ();
	}

	void Start () {
		size = startsize;
		transform.localScale = new Vector3 (sizeMult * size, sizeMult * size, sizeMult * size);
		// Score is 2^startsize - 1; for example, startsize 3 gives 7.
		CloudScore = (int)Mathf.Pow(2,startsize)-1;
		CloudCount += CloudScore;
		// Only SpawnBaby sets immune to true; this clears it one second after the cloud starts.
		Invoke ("MakeKillable", 1.0f);
	}

	void Update ()
	{
		MaterialSwitcher ();
		transform.localScale = new Vector3 (sizeMult * size, sizeMult * size, sizeMult * size);

		var screenPos = Camera.main.WorldToViewportPoint (transform.position);
		// Outside the viewport the velocity is turned toward the gun at unchanged speed, which
		// brings the cloud back on screen.
		if (screenPos.x > 1f || screenPos.x < 0f || screenPos.y > 1f || screenPos.y < 0f) {
			rb.velocity = Vector3.Normalize (GunPos.position - transform.position) * rb.velocity.magnitude;
		}

		if (Homing) {
			if (LerpTimePassed <= HomingRiseTime) {
				LerpTimePassed += Time.deltaTime;
			} else if (LerpTimePassed > HomingRiseTime) 
			{
				LerpTimePassed = HomingRiseTime;
			}
			// lerp rises from 0 to 1 over HomingRiseTime seconds and then holds at 1. With the
			// default 1.5 s, after 0.75 s the velocity is halfway between the start vector and a
			// speed-3 heading to the gun.
			float lerp = LerpTimePassed / HomingRiseTime;
			Vector3 newVelocity = Vector3.Normalize(GunPos.position - transform.position) * 3f;
			Vector3 initialVelocity = new Vector3 (InitialHomingSpeed - InitialRandMapRotation, 0, InitialRandMapRotation);

			rb.velocity = Vector3.Lerp (initialVelocity, newVelocity, lerp);
		}

		// Trigger callbacks run before Update, so MaterialSwitcher has already seen this frame's
		// hit before the flag is cleared here.
		GettingHit = false;
	}

	float Map(float Value, float In1, float In2, float Out1, float Out2)
	{
		return Out1 + ((Value - In1) * (Out2 - Out1) / (In2 - In1));
	}

	void OnTriggerStay (Collider other)
	{
		if (!immune) {
			if (other.tag == "Projectile") {
				// The cloud shrinks by one unit per second of contact down to half its start size.
				// For example, startsize 4 shrinks to 2 and then splits into two size-3 clouds.
				if (size > 0.5f * startsize) {
					size -= Time.deltaTime;
					GettingHit = true;
				} else {
					// A startsize-1 cloud ends at or below 0.5, so it is destroyed without
					// children.
					if (size > 0.5f) {
						float Rotation = UnityEngine.Random.Range (0, 359);
						SpawnBaby (Rotation, 0.3f);
						SpawnBaby (Rotation, -0.3f);
					} 
					CreateExplosion ();
					Destroy (this.gameObject);
				}
			} else if (other.tag == "Player") {
				// Damage is scaled by startsize. Larger clouds also split into two immune
				// children, and their immune flag blocks all trigger handling until MakeKillable
				// runs a second after their Start.
				other.GetComponent<PlayerScript> ().HitByCloud (startsize);
				CreateExplosion ();
				if (startsize > 1) {
					float Rotation = UnityEngine.Random.Range (0, 359);
					SpawnBaby (Rotation, 0.6f, true);
					SpawnBaby (Rotation, -0.6f, true);
				}
				Destroy (this.gameObject);
			}
		}
	}

	public void SpawnBaby (float rotation, float pos, bool startimmune = false)
	{
		// The assignments below run before the clone's Start, so its score and scale use the
		// reduced startsize.
		GameObject baby = Instantiate (this.gameObject);
		baby.GetComponent<CloudScript> ().startsize = startsize-1;
		Quaternion newRot = Quaternion.Euler(0, rotation, 0);
		baby.transform.rotation = newRot;
		// The child is shifted along its rotated forward axis by pos times the parent's current
		// size, so the +pos and -pos children land on opposite sides.
		baby.transform.Translate (0, 0, (pos*size));
		// The children fly apart along plus and minus forward at the parent's speed times
		// ChildSpeedMultiplier; for example, parent speed 2 with the default 1.5 gives 3.
		baby.GetComponent<Rigidbody> ().velocity = Vector3.Normalize (baby.transform.forward * pos)*GetComponent<Rigidbody>().velocity.magnitude*ChildSpeedMultiplier;
		baby.GetComponent<CloudScript> ().Homing = Homing;
		baby.GetComponent<CloudScript> ().immune = startimmune;
		// This random value r forms Update's homing start vector (InitialHomingSpeed - r, 0, r).
		// Spawned clouds never get it set here, so they keep 0.
		baby.GetComponent<CloudScript> ().InitialRandMapRotation = UnityEngine.Random.Range (0, InitialHomingSpeed);
	}

	void OnDestroy ()
	{
		CloudCount -= CloudScore;
		if (OnCloudDestroy != null) {
			OnCloudDestroy ();
		}
	}

	void MaterialSwitcher()
	{
		if (GettingHit) {
			this.gameObject.GetComponent<ParticleSystemRenderer> ().material = glowMat;
		} else {
			this.gameObject.GetComponent<ParticleSystemRenderer> ().material = origMat;
		}
	}

	void CreateExplosion ()
	{
		GameObject FX = Instantiate (CloudXplFx, transform.position, Quaternion.identity);
		// The effect object is destroyed after its particle system's constant start lifetime.
		Destroy (FX, FX.GetComponent<ParticleSystem>().main.startLifetime.constant);
	}

	void MakeKillable ()
	{
		immune = false;
	}
}
