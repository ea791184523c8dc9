// The engine's part: builds each scene in code, as Unity would load it from the editor, with the
// scripts wired as the scene wires them. Program and the tests load them through Engine.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

/// <summary>
/// Each builder registered with Engine creates a scene's objects and sets the fields that scripts
/// read, so a field left unset here stays null or default when those scripts run.
/// </summary>
public static class Scenes {

	public const string Menu = "menu";
	public const string Offline = "level_offline";
	public const string Online = "level_online";

	// The weapons by number, as the menu's buttons and the player's guns both count them.
	struct GunInfo {
		/// <summary>
		/// id is the index into sprites and into the player's weaponsObj, slot is the index into
		/// slotsStartAmmo, and level is the level GunUnlock needs.
		/// </summary>
		public int id, level, clip, slot, damage;
		public string name;
		public bool primary;
		public float rate;
	}

	/// <summary>
	/// The ids skip 6, so weaponsObj[6] stays null. Four guns are primary (M4, Shotgun, Sniper,
	/// Rocket) and three are secondary (Pistol, Knife, Grenade).
	/// </summary>
	static readonly GunInfo[] guns = {
		new GunInfo { id = 1, name = "M4", primary = true, level = 1, clip = 30, slot = 1, damage = 10, rate = 0.15f },
		new GunInfo { id = 2, name = "Pistol", level = 1, clip = 12, slot = 2, damage = 15, rate = 0.3f },
		new GunInfo { id = 3, name = "Shotgun", primary = true, level = 3, clip = 8, slot = 3, damage = 40, rate = 0.8f },
		new GunInfo { id = 4, name = "Sniper", primary = true, level = 5, clip = 6, slot = 4, damage = 60, rate = 1.2f },
		new GunInfo { id = 5, name = "Knife", level = 1, clip = 1, slot = 5, damage = 30, rate = 0.5f },
		new GunInfo { id = 7, name = "Rocket", primary = true, level = 9, clip = 1, slot = 6, damage = 100, rate = 1.5f },
		new GunInfo { id = 8, name = "Grenade", level = 15, clip = 1, slot = 7, damage = 100, rate = 1f },
	};
	static readonly string[] heroes = { "SOLDIER", "SCOUT", "HEAVY" };
	/// <summary>
	/// Nine sprites, so index 0 can be the no-gun sprite and indices 1 to 8 cover every gun id.
	/// </summary>
	public static readonly Sprite[] sprites = new Sprite[9];

	/// <summary>
	/// Creates the sprites again and maps each scene name to its builder; the builders run only
	/// when Engine loads that name.
	/// </summary>
	public static void Register() {
		for (int i = 0; i < sprites.Length; i++) sprites[i] = new Sprite { name = "Sprite " + i };
		Engine.scenes[Menu] = BuildMenu;
		// The loader scene holds one object, whose SceneLoader.Start loads
		// MenuManager.nextSceneName.
		Engine.scenes["scene_loader"] = () => New("Loader").AddComponent<SceneLoader>();
		Engine.scenes[Offline] = () => BuildMatch(false);
		Engine.scenes[Online] = () => BuildMatch(true);
	}

	/// <summary>
	/// The parent is set before SetActive; passing active false lets bots, panels and prefabs exist
	/// switched off until something enables them.
	/// </summary>
	static GameObject New(string name, Transform parent = null, bool active = true) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component {
		return New(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Sets localPosition, so for a child the numbers are relative to its parent.
	/// </summary>
	static GameObject At(GameObject go, float x, float y, float z) {
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// The centre is raised by half the height so the box stands on the object's origin: height 2
	/// gives centre y 1, and the box spans y 0 to 2.
	/// </summary>
	static GameObject Box(GameObject go, float height, float width, bool trigger = false) {
		Collider c = go.AddComponent<Collider>();
		c.center = new Vector3(0f, height / 2f, 0f);
		c.size = new Vector3(width, height, width);
		c.isTrigger = trigger;
		return go;
	}

	static void BuildMenu() {
		New("SavesManager").AddComponent<SavesManager>();
		MenuManager menu = Add<MenuManager>("MenuManager");
		menu.camAnim = Add<Animator>("Menu Camera");
		menu.txtBots = Add<Text>("Text Bots");
		menu.txtPlayerName = Add<Text>("Text Name");
		menu.txtLevel = Add<Text>("Text Level");
		menu.txtLevelBig = Add<Text>("Text Level Big");
		menu.txtReward = Add<Text>("Text Reward");
		menu.txtInvCamera = Add<Text>("Text Invert");
		menu.txtExperience = Add<Text>("Text Experience");
		menu.barSensitivity = Add<Slider>("Slider Sensitivity");
		menu.inputName = Add<InputField>("Input Name");
		menu.experienceBar = Add<Image>("Bar Experience");
		menu.gunPrimSelected = Add<Image>("Image Primary");
		menu.gunSecSelected = Add<Image>("Image Secondary");
		// Both menu lists share the one sprites array.
		menu.gunPrimSprites = menu.gunSecSprites = sprites;
		menu.menuMusic = Add<AudioSource>("Music");
		menu.panelStart = New("Panel Start", null, false);
		menu.panelAllMain = New("Panel Main");
		menu.panelExpGet = New("Panel Experience", null, false);
		menu.panelExpOkButton = New("Button Experience OK", null, false);
		menu.panelCharacter = New("Panel Character", null, false);
		menu.panelInsideRoom = New("Panel Room", null, false);
		menu.panelSettingsRoom = New("Panel Settings", null, false);
		menu.panelPressStart = New("Panel Press Start", null, false);
		menu.levelUpEffect = New("Level Up Effect", null, false);
		menu.characterPlatform = New("Character Platform");
		// One name label is shared by all three heroes, so the label shows whichever hero last
		// wrote to it.
		Text heroName = Add<Text>("Text Character Name");
		menu.characterObjects = new GameObject[heroes.Length];
		for (int i = 0; i < heroes.Length; i++) {
			// Each hero starts inactive under the platform; animType is its index 0, 1 or 2.
			MenuCharacter hero = New(heroes[i], menu.characterPlatform.transform, false).AddComponent<MenuCharacter>();
			hero.myAnim = hero.gameObject.AddComponent<Animator>();
			hero.animType = i;
			hero.heroName = heroes[i];
			hero.txtName = heroName;
			hero.handL = New("Hand L", hero.transform).transform;
			hero.handR = New("Hand R", hero.transform).transform;
			hero.posL = New("Offset L", hero.transform).transform;
			hero.posR = New("Offset R", hero.transform).transform;
			// The two offsets are tilted 10 degrees either way around z.
			hero.posL.localEulerAngles = new Vector3(0f, 0f, 10f);
			hero.posR.localEulerAngles = new Vector3(0f, 0f, -10f);
			menu.characterObjects[i] = hero.gameObject;
		}
		menu.weaponsRootP = New("Weapons Primary", null, false);
		menu.weaponsRootS = New("Weapons Secondary", null, false);
		List<GameObject> previewsP = new List<GameObject>(), previewsS = new List<GameObject>();
		// One price label and one name label are shared by every gun button.
		Text txtPrice = Add<Text>("Text Price"), txtGunName = Add<Text>("Text Gun Name");
		foreach (GunInfo info in guns) {
			List<GameObject> previews = info.primary ? previewsP : previewsS;
			GunUnlock button = Add<GunUnlock>("Button " + info.name, menu.panelAllMain.transform);
			button.myImage = button.gameObject.AddComponent<Image>();
			button.txtPrice = txtPrice;
			button.txtName = txtGunName;
			button.gunID = info.id;
			// Taken before the Add below, so it is the index of the button's own preview: M4 0,
			// Shotgun 1, Sniper 2, Rocket 3; Pistol 0, Knife 1, Grenade 2.
			button.previewNum = previews.Count;
			button.menuMan = menu;
			button.isPrimary = info.primary;
			button.levelNeeded = info.level;
			button.colorLocked = new Color(0.3f, 0.3f, 0.3f);
			button.gunName = info.name;
			previews.Add(New(info.name, (info.primary ? menu.weaponsRootP : menu.weaponsRootS).transform));
		}
		menu.weaponsPrimObjects = previewsP.ToArray();
		menu.weaponsSecondObjects = previewsS.ToArray();
		// The keyboard is given the same InputField the menu holds as inputName.
		Add<VirtualKey>("Virtual Keyboard").inputArea = menu.inputName;
	}

	static void BuildMatch(bool online) {
		GameManager gameMan = Add<GameManager>("GameManager");
		gameMan.txtInfo = Add<Text>("Text Info");
		gameMan.fadeScreen = New("Fade Screen", null, false);
		// Online matches keep no bots; the offline branch below replaces this array.
		gameMan.bots = new GameObject[0];
		// Three spawn points at x 0, 30 and -30.
		gameMan.spawnLocations = new[] { New("Spawn 0").transform, At(New("Spawn 1"), 30f, 0f, 0f).transform, At(New("Spawn 2"), -30f, 0f, 0f).transform };
		// These HUD objects are not wired to a field here and are only reachable by name, as
		// Program does with "Text Ammo".
		Add<Image>("Icon Weapon");
		Add<Text>("Text Ammo");
		Add<Image>("HealthBar");
		GameObject cam = New("Main Camera");
		// Camera.main searches this tag, so without it Camera.main finds no camera.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<PlayerCamera>();
		// A box 1 tall and 200 wide at y -1 spans y -1 to 0, so its top is the floor at y 0; it
		// stays on layer 0, the Default layer that the player's ground mask uses.
		At(Box(New("Ground"), 1f, 200f), 0f, -1f, 0f);

		ObjectPooler pooler = Add<ObjectPooler>("ObjectPooler");
		pooler.itemsToPool = new List<ObjectPoolItem>();
		// Templates stay inactive; the pool's clones are named with "(Clone)" added, as in
		// "Particle_Damage(Clone)".
		GameObject damage = New("Particle_Damage", null, false);
		damage.AddComponent<DamageEffect>().txtDamage = damage.AddComponent<Text>();
		GameObject rocket = New("Rocket", null, false);
		GameObject grenade = New("Throwable_Grenade", null, false);
		grenade.AddComponent<Rigidbody>().isKinematic = true;
		foreach (GameObject item in new[] { damage, rocket, grenade, New("CFX_Hit Red", null, false), New("Prtcl_Bullethit", null, false),
				New("Ammo_Auto", null, false), New("Ammo_Shotgun", null, false), New("Ammo_Sniper", null, false) }) {
			// Three clones of each; only the damage number cannot expand, so at most three can be
			// out at once.
			pooler.itemsToPool.Add(new ObjectPoolItem { objectToPool = item, amountToPool = 3, shouldExpand = item != damage });
		}

		// Layer 2 is "Ignore Raycast", so any raycast whose mask leaves that layer out passes
		// through the area and the door.
		GameObject area = At(Box(New("Trigger Area"), 3f, 6f, true), 0f, 0f, -20f);
		area.layer = 2;
		area.AddComponent<TriggerArea>().objectToShow = new[] { New("Area Sign") };
		GameObject door = At(Box(New("Door"), 3f, 2f, true), 10f, 0f, -20f);
		door.layer = 2;
		door.AddComponent<Animator>();
		door.AddComponent<TriggerInteraction>().infoText = "The door is locked.";
		Add<Inventory>("Inventory").menuObjects = new[] { New("Item Medkit", null, false), New("Item Key", null, false) };

		if (online) {
			AsteroidsGameManager onlineMan = Add<AsteroidsGameManager>("AsteroidsGameManager");
			onlineMan.spawnLocations = gameMan.spawnLocations;
			onlineMan.menuSceneName = Menu;
			onlineMan.playerPrefabs = new string[heroes.Length];
			for (int i = 0; i < heroes.Length; i++) {
				onlineMan.playerPrefabs[i] = "Player " + heroes[i];
				// Each hero gets an inactive prefab under "Player " plus its name; RemoteCopy uses
				// the same names.
				PhotonNetwork.prefabs[onlineMan.playerPrefabs[i]] = Player(onlineMan.playerPrefabs[i], true, rocket, grenade);
			}
			GameTime time = Add<GameTime>("GameTime");
			time.gameMan = onlineMan;
			time.txtTimer = Add<Text>("Text Timer");
			// A one-minute match, which ends Program's online loop.
			time.totalMins = 1;
		} else {
			Player("Player", false, rocket, grenade);
			gameMan.bots = new GameObject[5];
			for (int i = 0; i < gameMan.bots.Length; i++) {
				// Five inactive bots, each 2 tall and 1 wide, at x 0, 6, 12, 18 and 24 with z 10;
				// GameManager.Start activates the first MenuManager.totalBots of them.
				gameMan.bots[i] = At(Box(New("Bot " + i, null, false), 2f, 1f), 6f * i, 0f, 10f);
				gameMan.bots[i].tag = "Enemy";
				gameMan.bots[i].layer = LayerMask.NameToLayer("Enemy");
				gameMan.bots[i].AddComponent<EnemyAI>();
			}
		}
	}

	// Online, the player is a prefab that waits inactive until PhotonNetwork.Instantiate.
	static GameObject Player(string name, bool online, GameObject rocket, GameObject grenade) {
		// Active offline; online it stays inactive until a copy is made.
		GameObject player = Box(New(name, null, !online), 2f, 1f);
		player.tag = "Player";
		if (online) {
			// Online, every player copy sits on the Enemy layer, the layer that respawnCheckLayers
			// tests.
			player.layer = LayerMask.NameToLayer("Enemy");
			player.AddComponent<PhotonView>();
		}
		Animator anim = player.AddComponent<Animator>();
		// GetComponent finds a ThirdPersonCharacter only if adding ThirdPersonUserControl brought
		// one along; its ground mask is set to Default so that Move's downward ray lands on the
		// Ground box.
		player.AddComponent<ThirdPersonUserControl>().GetComponent<ThirdPersonCharacter>().m_GroundLayers = LayerMask.GetMask("Default");
		WeaponsHandler weapons = player.AddComponent<WeaponsHandler>();
		weapons.boneHeadAim = At(New("Head", player.transform), 0f, 1.7f, 0f).transform;
		weapons.boneSpineAim = At(New("Spine", player.transform), 0f, 1.2f, 0f).transform;
		weapons.rightHandObj = New("Hand R", player.transform).transform;
		weapons.grabPointL = New("Grab L", player.transform).transform;
		weapons.targetPointer = New("Target Pointer", player.transform, false).transform;
		weapons.noGunSprite = sprites[0];
		// Indexed by ammoSlot 1 to 7, with 0 unused: M4 (slot 1) starts with 180 and Pistol (slot
		// 2) with 320.
		weapons.slotsStartAmmo = new[] { 0, 180, 320, 32, 24, 320, 24, 320 };
		weapons.respawnCheckLayers = LayerMask.GetMask("Enemy");
		// Sized like sprites and indexed by gun id, so entries 0 and 6 stay null.
		weapons.weaponsObj = new GameObject[sprites.Length];
		foreach (GunInfo info in guns) {
			Gun gun = New(info.name, player.transform, false).AddComponent<Gun>();
			gun.gunName = info.name;
			// The knife (id 5) is the only melee gun and the only one with gunType 3.
			gun.gunType = info.id == 5 ? 3 : 1;
			gun.isMelee = info.id == 5;
			// Every gun starts with a full clip.
			gun.clipAmmo = gun.clipSize = info.clip;
			gun.ammoSlot = info.slot;
			gun.damage = info.damage;
			gun.fireRate = info.rate;
			gun.gunSprite = sprites[info.id];
			gun.gunShot = new AudioClip { name = info.name + " Shot" };
			gun.animator = anim;
			gun.playerControl = weapons;
			gun.leftIkTrans = New("IK L", gun.transform).transform;
			gun.rightIkTrans = New("IK R", gun.transform).transform;
			gun.muzzleParticle = At(New("Muzzle", gun.transform), 0.3f, 1.4f, 0.6f).AddComponent<ParticleSystem>();
			// The rocket launcher fires the pooled Rocket template; the grenade is thrown and uses
			// the Throwable_Grenade template, drawing its path with 10 line segments.
			if (info.id == 7) {
				gun.rocket = rocket;
			} else if (info.id == 8) {
				gun.isThrowable = true;
				gun.rocket = grenade;
				gun.lineRenderer = gun.gameObject.AddComponent<LineRenderer>();
				gun.lineSegment = 10;
				gun.aimOffset = At(New("Aim Offset", gun.transform), 0.3f, 1.6f, 0.3f).transform;
				// Every layer except Player and Ignore Raycast.
				gun.layer = ~LayerMask.GetMask("Player", "Ignore Raycast");
			}
			weapons.weaponsObj[info.id] = gun.gameObject;
		}
		return player;
	}

	// Photon's part for another client: its copy of a view, owned by that client's player.
	public static GameObject RemoteCopy(string prefab, Player owner, int viewID, Vector3 position) {
		// The copy of the inactive prefab starts inactive, so its ID and owner are set before
		// SetActive wakes its scripts; with an owner other than LocalPlayer, IsMine is false.
		GameObject copy = Object.Instantiate(PhotonNetwork.prefabs[prefab]);
		PhotonView view = copy.GetComponent<PhotonView>();
		view.ViewID = viewID;
		view.Owner = view.Controller = owner;
		copy.transform.position = position;
		copy.SetActive(true);
		return copy;
	}
}
