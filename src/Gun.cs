/*
 * Drives one player weapon. A fire-rate timer, the clip and a reserve shared through the player's
 * per-slot ammo array decide when it can fire and reload. Guns with a rocket prefab spawn a pooled
 * projectile, or launch a grenade when throwable, using a velocity solved every frame. Other guns
 * raycast from the screen centre and apply damage by Photon RPC from the owning client, or by
 * SendMessage when there is no PhotonView. Each ammo change is pushed to the player HUD.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class Gun : MonoBehaviour {

	[Header("Stats")]
	public string gunName = string.Empty;
	public int gunType = 1; //0 is never
	[Range(0.1f,1.5f)]
	public float fireRate = 0.3f;
	[Range(1,100)]
	public int damage = 10;
    /// <summary>
    /// Maximum random offset per shot, in viewport units, added to the aim point. A value of 0.05
    /// shifts the ray by up to 5% of the screen from the centre.
    /// </summary>
    [Range(0f,0.05f)]
    public float recoil = 0;
    Vector3 recoilOffset;
	[Range(0.5f,180)]
	public float shootRange = 60f;
	/// <summary>
	/// Rounds in the clip. The reserve lives in ammo and in playerControl.slotsAmmo[ammoSlot],
	/// which every gun with the same ammoSlot reads and writes.
	/// </summary>
	public int clipAmmo = 6;
	public int clipSize = 6;
	public int ammoSlot = 0;
	public int ammo = 18;
	public int maxAmmo = 999;
	[Range(0f,4f)]
	public float realoadTimer = 1.5f;
	public GameObject rocket;
	public GameObject rocketVisual;
	public bool needsIK = true;
	public bool isThrowable = false;
	[SerializeField]
	public bool isReloading = false;
	public Sprite gunSprite;
	//EFFECTS
	float timer  = -0.3f;
	[Header("Effects")]
	public ParticleSystem muzzleParticle;
	[HideInInspector]
	public AudioSource gunFireSource;
	public AudioClip gunShot;
	public AudioClip gunReload;
	public Animator animator;
	public WeaponsHandler playerControl;
	GameManager gameMan;
	public bool isMelee = false;
	float tmpDamage;
	GameObject hitParticle;
	GameObject pointParticle;
	public Vector3 leftIkPos;
	public Vector3 rightIkPos;
	public Transform leftIkTrans;
	public Transform rightIkTrans;
	public PlayerCamera playerCam;
	[Header("Throwable")]
	public LineRenderer lineRenderer;
	public LayerMask layer;
	public Transform aimOffset;
	public int lineSegment = 2;
	public float flightTime = 1f;
	Vector3 targPos;
	Vector3 vo;
	private Photon.Pun.PhotonView photonView;

	void OnEnable() {

        photonView = playerControl.GetComponent<Photon.Pun.PhotonView>();


		leftIkTrans.localPosition = leftIkPos;
		rightIkTrans.localPosition = rightIkPos;
		if (gameMan == null) {
			gameMan = FindObjectOfType<GameManager>();
		}
		// Resets the reload state and cancels any reload coroutine still running before this gun
		// is used again.
		isReloading = false;
		timer = -0.3f;
		StopAllCoroutines();
		if (isThrowable) {
			lineRenderer.positionCount = lineSegment;
		}
		// Re-reads the reserve from the shared slot, since another gun on the same slot may have
		// changed it.
		ammo = playerControl.slotsAmmo[ammoSlot];

		if (gunFireSource == null) {
			gunFireSource = GetComponent<AudioSource>();
		}
		if (clipAmmo == 0) {
			Reload();
		}
		playerControl.UpdateGunSprite(gunSprite);
		playerControl.UpdateGunHud(clipAmmo, ammo, isMelee);
	}

	void Update() {

		if (timer < fireRate * 1.3f) {
			timer += Time.deltaTime;
		}
		// Reloads an empty clip automatically as long as the reserve has rounds.
		if (!isReloading && clipAmmo == 0 && ammo > 0) {
			Reload ();
		}
		// Pulls in an increase to the shared slot that was made elsewhere and refreshes the HUD
		// with it.
		if (playerControl.slotsAmmo[ammoSlot] > ammo) {
			ammo = playerControl.slotsAmmo[ammoSlot];
			playerControl.UpdateGunHud(clipAmmo, ammo, isMelee);
		}
		if (isThrowable) {
				CalculateProjectile();
		}
	}

	public void FireGun() {
		if (timer >= fireRate) {
			// Melee weapons still need clipAmmo above zero but never spend it, because the
			// decrement and the effects sit in the non-melee branch.
			if (gunType > 0 && !isReloading && clipAmmo > 0) {
				timer = 0f;
				//EFFECTS
				animator.SetTrigger("Shoot");
				if (!isMelee) {
					if (muzzleParticle != null) {
						muzzleParticle.Play();
					}
					if (gunFireSource != null) {
						gunFireSource.PlayOneShot(gunShot);
						// Only the owning client sends the GunShot RPC, so other clients play the
						// sound on their copy of this player.
						if (photonView != null && photonView.IsMine) {
							photonView.RPC("GunShot", Photon.Pun.RpcTarget.Others);
						}
					}

					clipAmmo--;
					playerControl.slotsAmmo[ammoSlot] = ammo;
					playerControl.UpdateGunHud(clipAmmo, ammo, isMelee);
				}
				if (rocket != null) {
					if (!isThrowable) {
						// Pooled objects are looked up by the prefab name plus the (Clone) suffix
						// that Unity gives instantiated copies.
						GameObject rocketItem = ObjectPooler.SharedInstance.GetPooledObject(rocket.gameObject.name + "(Clone)");
						if (rocketItem != null) {
							Vector3 bulletVec = muzzleParticle.transform.position;
							// Raises the spawn point by 0.5 when the muzzle is less than one unit
							// above the player's origin, so a muzzle at 0.8 spawns at 1.3.
							if (bulletVec.y < playerControl.transform.position.y + 1f) {
								bulletVec.y += 0.5f;
							}
							rocketItem.transform.position = bulletVec;
							rocketItem.transform.rotation = Camera.main.transform.rotation;
							rocketItem.SetActive(true);
						}
					} else {
						LaunchProjectile();
					}
				} else {
					recoilOffset = new Vector3(Random.Range(-recoil, recoil), Random.Range(-recoil, recoil), 0);
					// Casts through the viewport centre (0.5, 0.5), shifted by the recoil offset.
					Ray ray = Camera.main.ViewportPointToRay(Vector3.one * 0.5f + recoilOffset);
					int chosenLayer = LayerMask.GetMask(
												 "Player",
												 "Ignore Raycast",
												 "BulletEnemy");
					// Inverting the mask makes the ray hit every layer except these three.
					chosenLayer = ~chosenLayer;
					RaycastHit hit;
					if (Physics.Raycast(ray, out hit, shootRange, chosenLayer)) {
						if (hit.transform.gameObject.tag == "Enemy") {
							pointParticle = ObjectPooler.SharedInstance.GetPooledObject("Particle_Damage(Clone)");
							// A hit more than 1.7 units above the enemy's origin counts as a
							// headshot and deals eight times the damage, so 10 becomes 80.
							if (hit.point.y > hit.transform.position.y + 1.7f) {    //headshot

								tmpDamage = damage * 8;
								if (pointParticle != null && !isMelee) {
									pointParticle.transform.position = hit.point;
									DamageEffect effect = pointParticle.GetComponent<DamageEffect>();
									effect.showText = "HEADSHOT!";
									pointParticle.SetActive(true);
								}
							} else {
								tmpDamage = damage;
								if (pointParticle != null && !isMelee) {
									pointParticle.transform.position = hit.point;
									DamageEffect effect = pointParticle.GetComponent<DamageEffect>();
									effect.showText = string.Empty + tmpDamage;
									pointParticle.SetActive(true);
								}
							}
							if (photonView != null)
							{
								if (photonView.IsMine)
								{

									
									// Only the owning client sends RpcDamage to all clients,
									// carrying the amount and the shooting player. Remote copies
									// of this gun send nothing.
									hit.transform.gameObject.GetComponent<Photon.Pun.PhotonView>().RPC("RpcDamage",
																																  Photon.Pun.RpcTarget.All,
																																  tmpDamage,
																																  photonView.Owner);

									hitParticle = ObjectPooler.SharedInstance.GetPooledObject("CFX_Hit Red(Clone)");
									if (hitParticle != null && !isMelee) {
										hitParticle.transform.position = hit.point;
										hitParticle.transform.rotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);
										hitParticle.SetActive(true);
									}
								}
							}
							else
							{
								// Without a PhotonView, the hit object receives TakeDamage and
								// HitByPlayer through SendMessage.
								hit.transform.SendMessage("TakeDamage", tmpDamage);
								hit.transform.SendMessage("HitByPlayer", true);
							}
						} else {
							hitParticle = ObjectPooler.SharedInstance.GetPooledObject("Prtcl_Bullethit(Clone)");
							if (hitParticle != null && !isMelee) {
								hitParticle.transform.position = hit.point;
								hitParticle.transform.rotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);
								hitParticle.SetActive(true);
							}
						}
					}
				}
			}
		}
	}

	public void Reload() {
		// Does nothing while already reloading or when the clip is full, and melee weapons never
		// reload.
		if (!isReloading && (clipAmmo != clipSize)) {
			if (!isMelee) {
				StartCoroutine(AnimateReload());
			}
		}
	}

	public void ResetAmmo() {
		clipAmmo = clipSize;
	}

	/// <summary>
	/// Marks both the gun and the player as reloading for realoadTimer seconds, which blocks
	/// FireGun, and then moves rounds from the shared slot into the clip.
	/// </summary>
	IEnumerator AnimateReload() {
		isReloading = true;
		if (rocketVisual != null) {
			rocketVisual.SetActive(false);
		}
		playerControl.isReloading = true;
		if (gunFireSource != null && gunReload != null) {
			gunFireSource.PlayOneShot(gunReload);
		}
		animator.SetTrigger("Reloading");
		yield return new WaitForSeconds(realoadTimer);
		isReloading = false;
		playerControl.isReloading = false;
		// The clip is topped up from the reserve. For example, clip 2 of clipSize 6 with a reserve
		// of 10 leaves clip 6 and reserve 6, while a reserve of 3 leaves clip 5 and reserve 0.
		if (playerControl.slotsAmmo[ammoSlot] >= clipSize - clipAmmo) {
			playerControl.slotsAmmo[ammoSlot] -= clipSize - clipAmmo;
			clipAmmo = clipSize;
			ammo = playerControl.slotsAmmo[ammoSlot];
		} else {
			clipAmmo += playerControl.slotsAmmo[ammoSlot];
			playerControl.slotsAmmo[ammoSlot] = 0;
			ammo = playerControl.slotsAmmo[ammoSlot];
		}
		 
		playerControl.UpdateGunHud(clipAmmo, ammo, isMelee);
		if (rocketVisual != null) {
			rocketVisual.SetActive(true);
		}
		yield return null;
	}

    void CalculateProjectile() {
        RaycastHit hit;
        // Throwables only, every frame: aims 40 units along the camera's forward against layer. On
        // a hit it solves the velocity needed to land there in flightTime and draws the arc.
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, 40f, layer)) {
			targPos = hit.point;
			vo = CalculateVelocty(hit.point, aimOffset.position, flightTime);
			Visualize(vo, targPos);
		} else {
			vo = Camera.main.transform.forward * 25f;	//launch force uncalculated
		}
    }

	/// <summary>
	/// Uses the velocity from the most recent CalculateProjectile call in Update.
	/// </summary>
	void LaunchProjectile() {
		GameObject grenade = ObjectPooler.SharedInstance.GetPooledObject("Throwable_Grenade(Clone)");
		if (grenade != null) {
			grenade.transform.position = aimOffset.position;
			grenade.transform.rotation = this.transform.rotation;
			Rigidbody rb = grenade.GetComponent<Rigidbody>();
			rb.isKinematic = false;
			grenade.SetActive(true);
			rb.velocity = vo;
		}
	}

	/// <summary>
	/// Samples the arc at i/lineSegment of flightTime, so the last sample falls short of the target
	/// and is then replaced by the target itself. With lineSegment 2, the line runs straight from
	/// aimOffset to the target.
	/// </summary>
	void Visualize(Vector3 vo, Vector3 finalPos) {
		for (int i = 0; i < lineSegment; i++) {
			Vector3 pos = CalculatePosInTime(vo, (((float)i / lineSegment) * flightTime));
			lineRenderer.SetPosition(i, pos);
		}
		lineRenderer.SetPosition(lineSegment-1, finalPos);
	}

	/// <summary>
	/// Solves for a fixed flight time. Horizontal speed is horizontal distance divided by time, and
	/// vertical speed adds half of gravity times time. A target 10 units away on level ground, with
	/// time 1 and gravity 9.81, gives 10 across and 4.905 up.
	/// </summary>
	Vector3 CalculateVelocty(Vector3 target, Vector3 origin, float time) {
		Vector3 distance = target - origin;
		
		
		Vector3 distanceXZ = distance;
		distanceXZ.y = 0f;
		
		float sy = distance.y;
		float sxz = distanceXZ.magnitude;
		
		float vxz = sxz / time;
		float vy = sy / time + 0.5f * Mathf.Abs(Physics.gravity.y) * time;
		
		Vector3 result = distanceXZ.normalized;
		result *= vxz;	//velocity along x and z axes
		result.y = vy;	//velocity along y axis.
		
		return result;
	}

	/// <summary>
	/// Position after time seconds is the origin plus vo times time, with y lowered by half of
	/// gravity times time squared. With the example velocity, time 1 returns y to the origin
	/// height, since 4.905 minus 4.905 is 0.
	/// </summary>
	Vector3 CalculatePosInTime(Vector3 vo, float time) {
		Vector3 result = aimOffset.position + vo * time;
		float sY = (-0.5f * Mathf.Abs(Physics.gravity.y) * (time * time)) + (vo.y * time) + aimOffset.position.y;
		
		result.y = sY;
		
		return result;
		
	}
}
