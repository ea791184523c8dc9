/*
 * Runs a player's weapons, health, death, respawn and aim target each frame, both offline and in
 * networked play through Photon. Update reads input to swap, reload, aim and fire the active Gun.
 * LateUpdate counts down timers, regenerates health, detects death, turns the aim bones and
 * refreshes the target pointer. Offline health lives in the static GameManager.Health and
 * networked health in the per-instance health field; most paths branch on whether a PhotonView
 * exists and is owned locally. Death starts a latched sequence that sends RPCs and runs a
 * coroutine, which after five seconds restores health and ammo and re-equips the primary weapon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using Photon.Pun.UtilityScripts;

public class WeaponsHandler : MonoBehaviour
{
    ThirdPersonCharacter m_Character;
    Animator m_Anim;
    public Text curGunAmmo;
    public Image curGunImage;
    public Sprite noGunSprite;
    public GameObject[] weaponsObj;
    /// <summary>
    /// Index into weaponsObj where 0 means unarmed; every weapon loop starts at 1, so the slot 0
    /// object is never toggled.
    /// </summary>
    [SerializeField]
    public int selectedWeapon = 0;
    public int[] slotsStartAmmo;
    [HideInInspector]
    public int[] slotsAmmo;
    public Image healthBar;
    [HideInInspector]
    public float health = 100;
    /// <summary>
    /// Seconds left before regeneration resumes; each accepted hit sets it to 5.
    /// </summary>
    float healthRegDelay = 0;
    public Transform boneHeadAim;
    public Transform boneSpineAim;
    [SerializeField]
    public bool aiming;
    [SerializeField]
    public bool isReloading;
    /// <summary>
    /// Weapon switch lockout in seconds; ChangeWeapon sets it to 1, LateUpdate counts it down, and
    /// Update ignores weapon input until it reaches 0.
    /// </summary>
    float changinWeapon = 0;
    Gun activeGun;
    public Quaternion fixRot;
    Camera m_Cam;
    [HideInInspector]
    public float shootTimer = 0;
    /// <summary>
    /// Toggled by SwapWeapon to alternate between the saved primary and secondary selections.
    /// </summary>
    bool isPrimaryWeapon = true;
    public bool ikActive = false;
    public Transform rightHandObj;
    public Transform grabPointL;
    AsteroidsGameManager onlineGameMan;
    GameManager gameMan;
    /// <summary>
    /// Enemy targeting stuff
    /// </summary>
    [HideInInspector]
    public Transform enemy;
    [HideInInspector]
    public GameObject[] enemies;
    /// <summary>
    /// While true, EnemyChecks keeps the current enemy instead of picking the best candidate again.
    /// </summary>
    bool clickedTarget = false;
    public Transform targetPointer;
    /// <summary>
    /// Window after a hit during which TakeDamage and RpcDamage ignore further damage.
    /// </summary>
    float hurtTimer = 0;
    bool isDead = false;
    AudioSource gunFireSource;
    AudioClip gunShot;
    /// <summary>
    /// Last player whose RpcDamage hit this character; it is passed to RpcKill so that player can
    /// be credited.
    /// </summary>
    public Player Owner { get; private set; }
    [HideInInspector]
    public PhotonView photonView;
    public LayerMask respawnCheckLayers;
    /// <summary>
    /// Pool name prefix of the ammo pickup spawned on death, chosen in Awake from the primary
    /// weapon.
    /// </summary>
    string dropAmmoName = "Ammo_Auto";

    void Awake()
    {
        photonView = GetComponent<PhotonView>();
        // UI references are found by scene object name, so these objects must exist when the
        // player spawns.
        curGunImage = GameObject.Find("Icon Weapon").GetComponent<Image>();
        curGunAmmo = GameObject.Find("Text Ammo").GetComponent<Text>();
        healthBar = GameObject.Find("HealthBar").GetComponent<Image>();
        m_Character = GetComponent<ThirdPersonCharacter>();
        m_Anim = GetComponent<Animator>();
        m_Cam = Camera.main;
        // Detaching the pointer lets EnemyChecks place it in world space over enemies without it
        // following this character.
        targetPointer.parent = null;
        this.slotsAmmo = this.slotsStartAmmo;
        this.selectedWeapon = SavesManager.gunPrimSel;
        // ChangeWeapon reads m_Character and photonView, which is why both are fetched above this
        // call.
        ChangeWeapon(this.selectedWeapon);
        // Slot 3 drops shotgun ammo, slots 4 and 6 drop sniper ammo, and any other slot drops
        // automatic ammo.
        if(SavesManager.gunPrimSel == 3){
            this.dropAmmoName = "Ammo_Shotgun";
        }else if(SavesManager.gunPrimSel == 4 || SavesManager.gunPrimSel == 6){
            this.dropAmmoName = "Ammo_Sniper";
        }else{
            this.dropAmmoName = "Ammo_Auto";
        }

        // Only the locally owned or offline character moves to layer 9, and only the owned
        // networked copy finds the online manager, which RespawnPlayer uses to choose networked
        // spawn points.
        if(photonView != null)
        {
            if(photonView.IsMine)
            {
                onlineGameMan = FindObjectOfType<AsteroidsGameManager>();
                this.gameObject.layer = 9;
            }
        }
        else
        {
            this.gameObject.layer = 9;
        }
        gameMan = FindObjectOfType<GameManager>();
    }

    void Update()
    {
        // Input is handled only on the owning client, or always when there is no PhotonView.
        if(photonView != null)
        {
            if(!photonView.IsMine)
            {
                return;
            }
        }
        if(GameManager.Health <= 0)
        {
            return;
        }
        // Falling below y -10 kills the character; online, Owner is cleared so no one is credited
        // with the kill.
        if(this.gameObject.transform.position.y < -10)
        {
            if(photonView != null)
            {
                if(photonView.IsMine)
                {
                    health = 0;
                    Owner = null;
                }
            }
            else
            {
                GameManager.Health = 0;
            }
        }
        if(hurtTimer > 0)
        {
            hurtTimer -= Time.deltaTime;
        }
        // Weapon input runs only when the controller is enabled, the character is not swimming, no
        // switch is in progress and controls are unlocked; otherwise the else branch clears the
        // shot timer and the aim pose.
        if (m_Character.enabled && !m_Character.swimming && changinWeapon <= 0 && !GameManager.lockControls)
        {
            if (shootTimer > 0)
            {
                shootTimer -= Time.deltaTime;
                m_Anim.SetBool("Aiming", true);
            }
            // Swap Weapons
            if (Input.GetButtonDown("SwapWeapon"))
            {
                isPrimaryWeapon = !isPrimaryWeapon;
                if (isPrimaryWeapon)
                {
                    selectedWeapon = SavesManager.gunPrimSel;
                }
                else
                {
                    selectedWeapon = SavesManager.gunSecSel;
                }
                ChangeWeapon(selectedWeapon);
            }
            // Reload Weapons
            if (Input.GetButtonDown("Reload") && selectedWeapon > 0 && changinWeapon <= 0)
            {
                // Reloading needs a slot above 0, since slot 0 has no Gun.
                activeGun.Reload();
            }
            // Aim Weapons
            if (Input.GetButton("Aim") && selectedWeapon > 0)
            {
                aiming = true;
                m_Anim.SetBool("Aiming", true);
                // Slots 4 and 6 zoom to a field of view of 8 at six times the normal rate, and the
                // others zoom to 35. Lerping by deltaTime times a rate closes a fraction of the
                // remaining gap each frame: at 60 fps and rate 10, about a sixth.
                if(selectedWeapon == 4 || selectedWeapon == 6){
                    m_Cam.fieldOfView = Mathf.Lerp(m_Cam.fieldOfView, 8f, Time.deltaTime * (10 * 6));
                }else{
                    m_Cam.fieldOfView = Mathf.Lerp(m_Cam.fieldOfView, 35, Time.deltaTime * 10);
                }
            }
            else if (Input.GetAxis("Aim") > 0.2f && selectedWeapon > 0)
            {
                // A trigger axis above 0.2 aims the same way as the button.
                aiming = true;
                m_Anim.SetBool("Aiming", true);
                if(selectedWeapon == 4 || selectedWeapon == 6){
                    m_Cam.fieldOfView = Mathf.Lerp(m_Cam.fieldOfView, 8f, Time.deltaTime * (10 * 6));
                }else{
                    m_Cam.fieldOfView = Mathf.Lerp(m_Cam.fieldOfView, 35, Time.deltaTime * 10);
                }
            }
            else
            {
                // Crouching keeps the aim pose; otherwise the pose drops only after shootTimer
                // expires, and the view eases back to 50.
                if (m_Character.m_Crouching)
                {
                    m_Anim.SetBool("Aiming", true);
                }
                else if (shootTimer <= 0)
                {
                    m_Anim.SetBool("Aiming", false);
                }
                aiming = false;
                m_Cam.fieldOfView = Mathf.Lerp(m_Cam.fieldOfView, 50, Time.deltaTime * 10);
            }
            // Fire Weapons
            if (Input.GetButton("Fire1") && (activeGun != null))
            {
                // Firing is skipped while the gun object is hidden, for example while swimming or
                // during an animation, or while the game is paused.
                if(activeGun.gameObject.activeInHierarchy && !GameManager.paused)
                {
                    shootTimer = 1;
                    activeGun.FireGun();
                }
            }
            else if (Input.GetAxis("Fire1") > 0.2f && (activeGun != null))
            {
                if(activeGun.gameObject.activeInHierarchy && !GameManager.paused)
                {
                    shootTimer = 1;
                    activeGun.FireGun();
                }
            }
        }
        else
        {
            shootTimer = 0;
            m_Anim.SetBool("Aiming", false);
            if (m_Character.swimming)
            {
                // Of the blocked states, only swimming eases the field of view back to 50.
                m_Cam.fieldOfView = Mathf.Lerp(m_Cam.fieldOfView, 50, Time.deltaTime * 10);
            }
        }
    }

    void LateUpdate()
    {
        if(this.photonView != null)
        {
            if(!this.photonView.IsMine)
            {
                return;
            }
            // The bar fills as health out of 100; for example, 75 gives 0.75.
            this.healthBar.fillAmount = this.health / 100;
            // A locally owned view whose controller has passed to another player is destroyed.
            if(this.photonView.Owner != this.photonView.Controller)
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            healthBar.fillAmount = GameManager.Health / 100;
        }
        if (changinWeapon > 0)
        {
            changinWeapon -= Time.deltaTime;
        }
        // Either health store reaching 0 triggers death; isDead latches so the sequence runs once,
        // until RespawnPlayer clears it.
        if (GameManager.Health <= 0 || this.health <= 0)
        {
            if (!isDead)
            {
                isDead = true;
                m_Anim.SetInteger("Weapon", 0);
                selectedWeapon = 0;
                for (int i = 1; i < weaponsObj.Length; ++i)
                {
                    if (weaponsObj[i] != null)
                    {
                        weaponsObj[i].SetActive(false);
                    }
                }
                gameMan.FadeScreen();
                if(this.photonView != null)
                {
                    if(this.photonView.IsMine)
                    {
                        // Every client moves this character to layer 2. RpcKill then goes out
                        // through the server, naming the attacker as killer only when health was
                        // depleted, and null otherwise.
                        this.photonView.RPC("SetLayer", RpcTarget.All, new object[]{2});
                        this.photonView.RPC("RpcKill", RpcTarget.AllViaServer, this.health <= 0 ? this.Owner : null);
                        m_Anim.SetBool("Death", true);
                        StartCoroutine(RespawnPlayer());
                    }
                }
                else
                {
                    m_Anim.SetBool("Death", true);
                    StartCoroutine(RespawnPlayer());
                }
            }
        }
        // While dead, regeneration, aiming, HUD updates and weapon visibility are all frozen.
        if (isDead)
        {
            return;
        }
        if (healthRegDelay > 0)
        {
            healthRegDelay -= Time.deltaTime;
        }
        else
        {
            // After the delay, each store regains 10 per second, so 60 reaches 100 in four
            // seconds; the final frame can push it slightly past 100.
            if(this.health < 100)
            {
                this.health += Time.deltaTime * 10;
            }
            if(GameManager.Health < 100)
            {
                GameManager.Health += Time.deltaTime * 10;
            }
        }
        if(selectedWeapon > 0)
        {
            // Running in LateUpdate overrides the animator's pose for this frame, turning spine
            // and head to camera forward; fixRot is applied to the spine only.
            if (!activeGun.isReloading && !m_Character.swimming)
            {
                if (aiming || shootTimer > 0)
                {
                    boneSpineAim.rotation = Quaternion.LookRotation(Camera.main.transform.forward, boneSpineAim.up) * fixRot;
                    boneHeadAim.rotation = Quaternion.LookRotation(Camera.main.transform.forward, boneHeadAim.up);
                }
            }
        }
        // The sprite check clears the unarmed HUD once instead of rewriting it every frame.
        if (selectedWeapon == 0 && curGunImage.sprite != noGunSprite)
        {
            curGunImage.sprite = noGunSprite;
            curGunAmmo.text = " ";
        }
        EnemyChecks();
        
        // The held weapon is hidden while swimming or playing an animation and shown again
        // afterwards.
        if (m_Character.swimming || m_Character.playingAnimation)
        {
            if(selectedWeapon > 0)
            {
                if(weaponsObj[selectedWeapon].activeInHierarchy)
                {
                    weaponsObj[selectedWeapon].SetActive(false);
                }
            }
        }
        else if(selectedWeapon > 0)
        {
            if(!weaponsObj[selectedWeapon].activeInHierarchy)
            {
                weaponsObj[selectedWeapon].SetActive(true);
            }  
        }
    }

    IEnumerator RespawnPlayer()
    {
        yield return new WaitForSeconds(5.0f);
        int spotPos = 0;
        
        if (onlineGameMan != null)
        {
            // Picks a random spawn point; if any collider in respawnCheckLayers lies within 16
            // units of it, the character goes to point 0, which is not checked.
            spotPos = Random.Range(0, onlineGameMan.spawnLocations.Length);
            if(Physics.CheckSphere(onlineGameMan.spawnLocations[spotPos].position, 16f, respawnCheckLayers, QueryTriggerInteraction.Ignore))
            {
                transform.position = onlineGameMan.spawnLocations[0].position;
            }else{
                transform.position = onlineGameMan.spawnLocations[spotPos].position;
            }
            if(this.photonView != null)
            {
                if(this.photonView.IsMine)
                {
                    // Other clients put this character on layer 8 while the local copy returns to
                    // 9, undoing the layer 2 set on death.
                    this.photonView.RPC("SetLayer", RpcTarget.Others, new object[]{8});
                    this.gameObject.layer = 9;
                }
            }
        }
        else
        {
            spotPos = Random.Range(0, gameMan.spawnLocations.Length);
            if(Physics.CheckSphere(gameMan.spawnLocations[spotPos].position, 16f, respawnCheckLayers, QueryTriggerInteraction.Ignore))
            {
                transform.position = gameMan.spawnLocations[0].position;
            }else{
                transform.position = gameMan.spawnLocations[spotPos].position;
            }
        }
        // Both health stores are reset, so the online and offline paths resume alike.
        health = 100;
        GameManager.Health = 100;
        gameMan.FadeOutScreen();
        // Ammo refills to fixed amounts per slot rather than from slotsStartAmmo.
        slotsAmmo[1] = 180;
        slotsAmmo[2] = 320;
        slotsAmmo[3] = 32;
        slotsAmmo[4] = 24;
        slotsAmmo[5] = 320;
        slotsAmmo[6] = 24;
        slotsAmmo[7] = 320;
        activeGun.ResetAmmo();
        // isDead is cleared before ChangeWeapon because ChangeWeapon returns early while dead.
        isDead = false;
        m_Anim.SetBool("Death", false);
        selectedWeapon = SavesManager.gunPrimSel;
        ChangeWeapon(selectedWeapon);
    }

    public void ChangeWeapon(int weaponNum)
    {
        if (isDead)
        {
            return;
        }
        // Weapon changes are ignored while swimming or while the character controller is disabled.
        if (m_Character.enabled && !m_Character.swimming)
        {
            selectedWeapon = weaponNum;
            // Hides every weapon from slot 1 upward, then shows the requested one and starts the 1
            // second switch lockout.
            if (weaponNum < weaponsObj.Length)
            {
                for (int i = 1; i < weaponsObj.Length; ++i)
                {
                    if (weaponsObj[i] != null)
                    {
                        weaponsObj[i].SetActive(false);
                    }
                }
                if (weaponNum == 0)
                {
                    m_Anim.SetInteger("Weapon", 0);
                }
                else if (weaponsObj[weaponNum] != null)
                {
                    changinWeapon = 1f;
                    weaponsObj[weaponNum].SetActive(true);
                    // Caches the Gun, its shot audio and its IK flag; the animator's Weapon
                    // parameter takes the gun's type, and 0 means unarmed.
                    activeGun = weaponsObj[weaponNum].GetComponent<Gun>();
                    this.gunFireSource = activeGun.gunFireSource;
                    this.gunShot = activeGun.gunShot;
                    ikActive = activeGun.needsIK;
                    m_Anim.SetInteger("Weapon", activeGun.gunType);
                }
                else
                {
                    m_Anim.SetInteger("Weapon", 0);
                }
            }
            if(this.photonView != null)
            {
                if(this.photonView.IsMine)
                {
                    // Remote copies mirror the choice through ShowActiveGun.
                    this.photonView.RPC("ShowActiveGun", RpcTarget.Others, new object[]{selectedWeapon});
                }
            }
        }
    }
    //This crap is because Passive Ragdoll doesn't work on dudes with guns (and it's why I can't disable the animator on character controller deaths)
    void OnAnimatorIK ()
    {
        //You should totally only run this when guns is E N A B L E D
        //but this just randomly doesn't work unless I run it each frame
        if (m_Anim && selectedWeapon > 0 && activeGun.gunType != 3)
        {
            // Hands are pinned to rightHandObj and grabPointL only while aiming or within a second
            // of firing, with the gun visible and not reloading; guns without IK get zero weights,
            // and gunType 3 is skipped entirely.
            if (aiming || shootTimer > 0)
            {
                if (ikActive)
                {
                    if (activeGun.gameObject.activeInHierarchy && !activeGun.isReloading)
                    {
                        m_Anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
                        m_Anim.SetIKPosition(AvatarIKGoal.RightHand, rightHandObj.position);
                        m_Anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);
                        m_Anim.SetIKPosition(AvatarIKGoal.LeftHand, grabPointL.position);
                    }
                }
                else
                {
                    m_Anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
                    m_Anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
                }
            }
        }
    }

    void EnemyChecks(){
        if(aiming){
            // Each enemy's camera-space direction is normalized, so its dot with forward is 1
            // straight ahead and -1 behind; the highest dot is the enemy nearest the view centre,
            // and starting at -2 means the first enemy always qualifies.
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            float bestVal = -2f;
            foreach(GameObject go in enemies)
            {
                Vector3 relativePoint = Camera.main.transform.InverseTransformPoint(go.transform.position).normalized;
                Vector3 forwardDir = Vector3.forward;
                float dotVal = Vector3.Dot(relativePoint, forwardDir);
                if(dotVal > bestVal && !clickedTarget)
                {
                    bestVal = dotVal;
                    enemy = go.transform;
                }
            }

            // The candidate is dropped if the direction from the player is more than 10 degrees
            // off camera forward, if it is over 25 units from the camera, or if it is no longer
            // tagged Enemy.
            if(enemy != null){
                Vector3 targetDir = enemy.transform.position - transform.position;
                float angle = Vector3.Angle(targetDir, m_Cam.transform.forward);
                float enemyDis = Vector3.Distance(m_Cam.transform.position, enemy.position);
                if(angle > 10f || enemyDis > 25 || enemy.gameObject.tag != "Enemy"){
                    enemy = null;
                    clickedTarget = false;
                    targetPointer.gameObject.SetActive(false);
                }else{
                    // The pointer floats 1.7 units above the enemy and faces the camera.
                    Vector3 pointerPos = new Vector3(enemy.position.x, enemy.position.y + 1.7f, enemy.position.z);
                    targetPointer.position = pointerPos;
                    targetPointer.LookAt(m_Cam.transform);
                    // Beyond 5 units the pointer scales with distance; for example, 16 units gives
                    // a scale of 2.
                    if(enemyDis > 5){
                        targetPointer.localScale = new Vector3(enemyDis / 8, enemyDis / 8, enemyDis / 8);
                    }else{
                        targetPointer.localScale = new Vector3(1, 1, 1);
                    }
                    if(!targetPointer.gameObject.activeInHierarchy){
                        // The camera receives FaceEnemy only when the pointer first appears, not
                        // on every frame.
                        m_Cam.gameObject.SendMessage("FaceEnemy");
                        targetPointer.gameObject.SetActive(true);
                    }
                }
            }
        }else if(targetPointer.gameObject.activeInHierarchy){
            targetPointer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Find the closest enemy for "Auto Hardlock"
    /// </summary>
    /// <returns></returns>
    GameObject FindClosestEnemy()
    {
        GameObject[] gos;
        // Squared distances keep the same order without square roots; returns null when nothing is
        // tagged Enemy.
        gos = GameObject.FindGameObjectsWithTag("Enemy");
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos)
        {
            Vector3 diff = go.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = go;
                distance = curDistance;
            }
        }
        return closest;
    }

    /// <summary>
    /// Update Gun Sprite
    /// </summary>
    /// <param name="gunSprite"></param>
    public void UpdateGunSprite(Sprite gunSprite)
    {
        // Only the owning or offline player writes the shared HUD, so remote copies don't
        // overwrite it.
        if(this.photonView != null)
        {
            if(this.photonView.IsMine)
            {
                curGunImage.sprite = gunSprite;
            }
        }
        else
        {
            curGunImage.sprite = gunSprite;
        }
    }

    /// <summary>
    /// Update Gun Ammo Counters
    /// </summary>
    /// <param name="clipAmmo"></param>
    /// <param name="ammo"></param>
    public void UpdateGunHud(int clipAmmo, int ammo, bool melee)
    {
        if(this.photonView != null)
        {
            if(this.photonView.IsMine)
            {
                // Melee weapons blank the counter; other weapons show clip and reserve, for
                // example 12/180.
                if (melee)
                {
                    curGunAmmo.text = " ";
                }
                else
                {
                    curGunAmmo.text = clipAmmo + "/" + ammo;
                } 
            }
        }
        else
        {
            if (melee)
            {
                curGunAmmo.text = " ";
            }
            else
            {
                curGunAmmo.text = clipAmmo + "/" + ammo;
            }    
        }
    }
    /// <summary>
    /// Hurt Triggers
    /// </summary>
    /// <param name="col"></param>
    void OnTriggerEnter(Collider col)
    {
        // Explosion triggers zero the static offline health outright.
        if (col.tag == "ExplosionTag" && GameManager.Health > 0)
        {
            GameManager.Health = 0;
        }
    }
    void OnTriggerStay(Collider col)
    {
        // Standing in fire drains 20 health per second from the offline store.
        if (col.tag == "Fire" && GameManager.Health > 0)
        {
            GameManager.Health -= Time.deltaTime * 20;
        }
    }

    /// <summary>
    /// Take Damage from BulletTarget or BulletTargetComplex script
    /// </summary>
    /// <param name="damage"></param>
    public void TakeDamage(int damage)
    {
        // Offline damage path: hits within 0.3 seconds of the last one are dropped, then damage
        // comes off GameManager.Health and regeneration waits 5 seconds.
        if (hurtTimer <= 0 && !isDead)
        {
            hurtTimer = 0.3f;
            Vector3 showHitPos = transform.position;
            showHitPos.y = transform.position.y + 1.5f;
            GameObject hitEffect = ObjectPooler.SharedInstance.GetPooledObject("CFX_Hit Red(Clone)"); //Object Pool
            // The pooled hit effect appears only when the pool has one free and the damage is
            // positive.
            if(hitEffect != null && damage > 0)
            {
                hitEffect.transform.position = showHitPos;
                hitEffect.transform.rotation = transform.rotation;
                hitEffect.SetActive(true);
            }
            GameManager.Health -= damage;
            healthRegDelay = 5;
        }
    }
    [PunRPC]
    public void RpcDamage(float damage, Player owner)
    {
        // Applied only on the owning client; it records the attacker for kill credit and uses the
        // same 0.3 second window and 5 second regeneration delay.
        if(this.photonView.IsMine && hurtTimer <= 0 && !isDead && health > 0)
        {
            this.Owner = owner;
            hurtTimer = 0.3f;
            this.health -= damage;
            healthRegDelay = 5;
            Vector3 showHitPos = transform.position;
            showHitPos.y = transform.position.y + 1.5f;
            GameObject hitEffect = ObjectPooler.SharedInstance.GetPooledObject("CFX_Hit Red(Clone)"); //Object Pool
            if(hitEffect != null && damage > 0)
            {
                hitEffect.transform.position = showHitPos;
                hitEffect.transform.rotation = transform.rotation;
                hitEffect.SetActive(true);
            }
        }
    }

    [PunRPC]
    public void RpcKill(Player killer)
    {
        // Runs on every client. The owner awards the killer 1 score unless the game has ended or
        // the body is below y -7, while the killer's own client grants 10 XP.
        if(photonView.IsMine)
        {
            if(!AsteroidsGameManager.gameEnd)
            {
                if(this.transform.position.y > -7 && killer != null)
                {
                    killer.AddScore(1);
                }
            }
        }
        else if(killer == PhotonNetwork.LocalPlayer)
        {
            SavesManager.gotXp += 10;
        }

        // Each client spawns its own pooled ammo pickup at the body.
        GameObject ammoDropObj = ObjectPooler.SharedInstance.GetPooledObject(this.dropAmmoName + "(Clone)"); //Object Pool
            if(ammoDropObj != null)
            {
                ammoDropObj.transform.position = this.transform.position;
                ammoDropObj.transform.rotation = this.transform.rotation;
                ammoDropObj.SetActive(true);
            }
    }

    /// <summary>
    /// Play GunShot when correct
    /// </summary>
    [PunRPC]
    public void GunShot()
    {
        // Plays through the source and clip cached by ChangeWeapon or ShowActiveGun.
        if(this.gunFireSource != null && this.gunShot != null)
        {
            this.gunFireSource.PlayOneShot(this.gunShot);
        }
    }

    [PunRPC]
    public void SetLayer(int layerNum)
    {
        this.gameObject.layer = layerNum;
    }

    [PunRPC]
    public void ShowActiveGun(int setGun)
    {
        // Mirrors ChangeWeapon on remote copies by showing only setGun and caching its audio for
        // GunShot, with no lockout or animator change; setGun must index a weapon that has a Gun
        // component.
        for (int i = 1; i < weaponsObj.Length; ++i)
        {
            if (weaponsObj[i] != null)
            {
                weaponsObj[i].SetActive(false);
            }
        }
        weaponsObj[setGun].SetActive(true);
        this.gunFireSource = weaponsObj[setGun].GetComponent<Gun>().gunFireSource;
        this.gunShot = weaponsObj[setGun].GetComponent<Gun>().gunShot;
    }
}
