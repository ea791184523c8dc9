/*
 * Plays the offline scene and drives it frame by frame: each test sets Input axes or presses
 * buttons, steps Engine for a given span, and then asserts positions, health, ammo text or UI
 * objects by name. Trigger and collision callbacks are sent by hand through SendMessage with
 * tagged colliders from GameTest, since the stubs run no physics. Because Engine.Run uses
 * 0.02-second frames, a span such as 0.24 seconds is twelve frames, and the expected numbers below
 * are counted in those frames.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest {

	public MatchTests() {
		Load(Scenes.Offline);
	}

	[Fact]
	public void PlayerMovesRelativeToTheCameraWhichFollowsIt() {
		Transform player = Go("Player").transform, cam = Camera.main.transform;
		Input.SetAxis("Mouse X", 90f);
		Engine.Step();
		Input.SetAxis("Mouse X", 0f);
		Input.SetAxis("Vertical", 1f);
		Engine.Run(1f);
		// Mouse X of 90 for one frame turns the camera so that Vertical moves the player along +x;
		// one second gives x of 2. The 0.5 seconds of sprinting then adds 4, which is a rate of 8
		// a second.
		Assert.Equal(2f, player.position.x, 2);
		Assert.Equal(0f, player.position.z, 2);
		Input.Press("Sprint");
		Engine.Run(0.5f);
		Assert.Equal(6f, player.position.x, 2);
		Input.Release("Sprint");
		GameManager.lockControls = true;
		Engine.Run(0.5f);
		Assert.Equal(6f, player.position.x, 2);
		// The camera sits at the offset (0, 1.5, -3) from the player, turned by its own rotation,
		// which holds to three decimals.
		Assert.Equal(0f, Vector3.Distance(player.position + cam.rotation * new Vector3(0f, 1.5f, -3f), cam.position), 3);
	}

	[Fact]
	public void CrouchTogglesCoverForcesItAndAJumpFiresOnceCharged() {
		GameObject player = Go("Player");
		ThirdPersonCharacter character = player.GetComponent<ThirdPersonCharacter>();
		Press("Crouch");
		Engine.Step();
		Assert.True(character.m_Crouching);
		Press("Crouch");
		player.SendMessage("OnTriggerStay", Tagged("Cover"));
		Engine.Step();
		Assert.True(character.m_Crouching);
		player.SendMessage("OnTriggerExit", Tagged("Cover"));
		Engine.Step();
		Assert.False(character.m_Crouching);
		// Holding starts at 3 and adds 60 a second: the jump fires at 18.
		Input.Press("Jump");
		// Twelve frames take the charge to 3 + 60 × 0.24 = 17.4, which is still under 18, so the
		// player is still at y 0; the next two frames reach 19.8 and the jump fires.
		Engine.Run(0.24f);
		Assert.Equal(0f, player.transform.position.y);
		Engine.Run(0.04f);
		Assert.True(player.transform.position.y > 0.3f);
	}

	[Fact]
	public void CameraLooksWithTheSavedSensitivityAndInvert() {
		SavesManager.aimSensitivity = 2f;
		SavesManager.invertCamera = 1;
		Input.SetAxis("Mouse Y", 5f);
		Engine.Step();
		// Mouse Y of 5 times sensitivity 2 gives 10 degrees, and inverted it pitches to +10. With
		// invert off, the axis, still 5, turns -10 in each of the two frames: 10 - 20 = -10, which
		// eulerAngles reports as 350.
		Assert.Equal(10f, Camera.main.transform.eulerAngles.x, 2);
		SavesManager.invertCamera = 0;
		Engine.Run(0.04f);
		Assert.Equal(350f, Camera.main.transform.eulerAngles.x, 2);
	}

	[Fact]
	public void PrimaryIsDrawnAndSwapFireReloadAndPickupShowOnTheHud() {
		Engine.Run(1f);
		Image icon = Go("Icon Weapon").GetComponent<Image>();
		Assert.Same(Scenes.sprites[1], icon.sprite);
		Assert.Equal("30/180", Text("Text Ammo"));
		Press("SwapWeapon");
		Assert.Same(Scenes.sprites[2], icon.sprite);
		Assert.Equal("12/320", Text("Text Ammo"));
		Engine.Run(1f);
		Press("Fire1", 0.1f);
		// Holding Fire1 for 0.1 seconds, which is five frames, fires only one round (12 to 11),
		// and a reload then takes one round from the reserve: 319.
		Assert.Equal("11/320", Text("Text Ammo"));
		Press("Reload");
		Engine.Run(1.5f);
		Assert.Equal("12/319", Text("Text Ammo"));
		WeaponsHandler weapons = Find<WeaponsHandler>();
		weapons.slotsAmmo[2] += 20;
		Engine.Step();
		// A change made directly to slotsAmmo shows on the HUD after a single frame, so the text
		// is read again each frame.
		Assert.Equal("12/339", Text("Text Ammo"));
		weapons.ChangeWeapon(5);
		Assert.Equal(" ", Text("Text Ammo"));
	}

	[Fact]
	public void AReloadKeepsTheClipAndTakesWhatIsLeftOfASmallReserve() {
		Engine.Run(1f);
		WeaponsHandler weapons = Find<WeaponsHandler>();
		weapons.slotsAmmo[1] = 4;
		weapons.weaponsObj[1].GetComponent<Gun>().clipAmmo = 0;
		Engine.Run(1.6f);
		// An empty clip reloads by itself within 1.6 seconds and takes only the 4 rounds left in
		// the reserve. The manual reload then adds 3 to the 4 already in the clip, which gives 7.
		Assert.Equal("4/0", Text("Text Ammo"));
		weapons.slotsAmmo[1] = 3;
		Press("Reload");
		Engine.Run(1.6f);
		Assert.Equal("7/0", Text("Text Ammo"));
	}

	[Fact]
	public void AimZoomsAndSnipersZoomFurther() {
		Engine.Run(1f);
		Input.Press("Aim");
		Engine.Run(1f);
		// Holding Aim settles the field of view at 35; slot 4 zooms further, to 8.
		Assert.Equal(35f, Camera.main.fieldOfView, 1);
		Find<WeaponsHandler>().ChangeWeapon(4);
		Engine.Run(1.1f);
		Assert.Equal(8f, Camera.main.fieldOfView, 1);
	}

	[Fact]
	public void RocketsLaunchFromThePoolAndGrenadesFollowTheirTrajectory() {
		WeaponsHandler weapons = Find<WeaponsHandler>();
		weapons.ChangeWeapon(7);
		Engine.Run(2f);
		Press("Fire1");
		Assert.NotNull(Go("Rocket(Clone)"));
		weapons.ChangeWeapon(8);
		Engine.Run(1.5f);
		Gun grenade = weapons.weaponsObj[8].GetComponent<Gun>();
		Vector3 target = grenade.lineRenderer.GetPosition(grenade.lineSegment - 1);
		Assert.Equal(9.5f, target.z, 3);
		Press("Fire1");
		Rigidbody thrown = Go("Throwable_Grenade(Clone)").GetComponent<Rigidbody>();
		// After the flight time the throw lands where the ray hit.
		Vector3 landing = grenade.aimOffset.position + thrown.velocity * grenade.flightTime + Physics.gravity * 0.5f;
		Assert.Equal(0f, Vector3.Distance(landing, target), 3);
		// The drawn arc starts at aimOffset, and its last point is the ray hit, 9.5 ahead on z.
		Assert.Equal(0f, Vector3.Distance(grenade.lineRenderer.GetPosition(0), grenade.aimOffset.position), 3);
	}

	[Fact]
	public void AHitShowsTheDamageAndAlertsTheBot() {
		Engine.Run(1f);
		EnemyAI bot = Go("Bot 0").GetComponent<EnemyAI>();
		Press("Fire1");
		// One body hit takes 10 from 100, and the floating number reads the same 10.
		Assert.Equal(90f, bot.health);
		Assert.Equal("10", Go("Particle_Damage(Clone)").GetComponent<Text>().text);
		Engine.Run(1f);
		Assert.Null(Go("Particle_Damage(Clone)"));
		// After the hit the bot has moved toward the player, below its starting z of 9.
		Assert.True(bot.transform.position.z < 9f);
	}

	[Fact]
	public void AHitHighOnTheBotIsAHeadshotAndAMissHitsTheWorld() {
		Engine.Run(1f);
		Press("Fire1");
		Text body = Go("Particle_Damage(Clone)").GetComponent<Text>();
		Input.SetAxis("Mouse Y", 1.6f);
		Engine.Step();
		Input.SetAxis("Mouse Y", 0f);
		Engine.Run(0.2f);
		Press("Fire1");
		// Health of 10 after a 10-point body hit means the raised second shot took 80 as a
		// headshot.
		Assert.Equal(10f, Go("Bot 0").GetComponent<EnemyAI>().health);
		Assert.Equal("10", body.text);
		// The pool hands out another number while the first still shows.
		Engine.Run(0.8f);
		Assert.Equal("HEADSHOT!", Go("Particle_Damage(Clone)").GetComponent<Text>().text);
		Input.SetAxis("Mouse Y", -20f);
		Engine.Run(0.3f);
		Press("Fire1");
		// Aiming far down makes the shot hit the world, which leaves a bullet-hit effect instead
		// of a damage number.
		Assert.NotNull(Go("Prtcl_Bullethit(Clone)"));
	}

	[Fact]
	public void HeadColliderPassesDamageAndABotAtZeroDies() {
		GameObject bot = Go("Bot 0");
		HeadCollider head = new GameObject("Head").AddComponent<HeadCollider>();
		head.transform.parent = bot.transform;
		head.myAi = bot.GetComponent<EnemyAI>();
		head.TakeDamage(100, Vector3.zero);
		head.TakeDamage(100, Vector3.zero);
		Assert.Equal("Untagged", bot.tag);
		// The second 100-point hit kills: the bot loses its tag, the player gains 10 XP, and the
		// bot is deactivated within 3 seconds.
		Assert.Equal(10f, SavesManager.gotXp);
		Engine.Run(3f);
		Assert.False(bot.activeSelf);
	}

	[Fact]
	public void BotsHurtThePlayerBehindAGuardAndHealthComesBack() {
		WeaponsHandler weapons = Find<WeaponsHandler>();
		weapons.TakeDamage(30);
		weapons.TakeDamage(30);
		// Only one of the two 30-point hits counts, 100 - 30 = 70, because the second one falls
		// within the guard after the first.
		Assert.Equal(70f, GameManager.Health);
		Engine.Run(4.9f);
		Assert.Equal(70f, GameManager.Health);
		Engine.Run(1f);
		// Health holds for 4.9 seconds and then begins to recover within the next second.
		Assert.True(GameManager.Health > 75f);
		Go("Bot 0").GetComponent<EnemyAI>().HitByPlayer(true);
		Engine.Run(4.5f);
		// Once alerted, the bot brings health back below 95 within 4.5 seconds.
		Assert.True(GameManager.Health < 95f);
	}

	[Fact]
	public void AnExplosionKillsAndThePlayerRespawnsAtAFreeSpotAfterFiveSeconds() {
		Engine.Run(1f);
		WeaponsHandler weapons = Find<WeaponsHandler>();
		Press("SwapWeapon");
		weapons.slotsAmmo[1] = 0;
		weapons.transform.position = new Vector3(5f, 0f, -5f);
		weapons.SendMessage("OnTriggerEnter", Tagged("ExplosionTag"));
		Engine.Step();
		Assert.NotNull(Go("Fade Screen"));
		Assert.True(weapons.GetComponent<Animator>().GetBool("Death"));
		Engine.Run(5f);
		Assert.Null(Go("Fade Screen"));
		Assert.Equal(100f, GameManager.Health);
		// The respawn restores the reserve that was emptied to 180, selects slot 1 again and
		// refills health to 100.
		Assert.Equal(new[] { 180, 1 }, new[] { weapons.slotsAmmo[1], weapons.selectedWeapon });
		// Spawn 1 has a bot within 16 units.
		Assert.Contains(weapons.transform.position.x, new[] { 0f, -30f });
	}

	[Fact]
	public void FireDrainsHealthAndAFallKills() {
		GameObject player = Go("Player");
		Engine.Run(1f);
		player.SendMessage("OnTriggerStay", Tagged("Fire"));
		Assert.True(GameManager.Health < 100f);
		player.transform.position = new Vector3(150f, -11f, 0f);
		Engine.Step();
		// A fall to y -11 drops health straight to 0 and shows the fade screen.
		Assert.Equal(0f, GameManager.Health);
		Assert.NotNull(Go("Fade Screen"));
	}

	[Fact]
	public void AimingLocksOnAnEnemyAheadAndTheCameraFacesIt() {
		Engine.Run(1f);
		Transform bot = Go("Bot 0").transform;
		Input.SetAxis("Mouse X", 5f);
		Engine.Step();
		Input.SetAxis("Mouse X", 0f);
		Input.Press("Aim");
		Engine.Step();
		Transform pointer = Go("Target Pointer").transform;
		Assert.Equal(bot.position.y + 1.7f, pointer.position.y, 3);
		// The pointer floats 1.7 above the bot and scales with the camera distance divided by 8.
		Assert.Equal(Vector3.Distance(Camera.main.transform.position, bot.position) / 8f, pointer.localScale.x, 3);
		Engine.Step();
		Assert.Equal(0f, Camera.main.transform.forward.x, 3);
		Input.SetAxis("Mouse X", 11f);
		Engine.Step();
		// A Mouse X turn of 11 in one frame breaks the lock, and the pointer is removed.
		Assert.Null(Go("Target Pointer"));
	}

	[Fact]
	public void TriggersShowAreasAndOpenDoorsAndTheInventoryHoldsItems() {
		GameObject area = Go("Trigger Area"), door = Go("Door");
		Assert.Null(Go("Area Sign"));
		area.SendMessage("OnTriggerEnter", Go("Player").GetComponent<Collider>());
		Assert.NotNull(Go("Area Sign"));
		area.SendMessage("OnTriggerExit", Go("Player").GetComponent<Collider>());
		Assert.Null(Go("Area Sign"));
		door.SendMessage("OnTriggerEnter", Tagged("Interaction"));
		door.SendMessage("OnTriggerExit", Tagged("Interaction"));
		// Entering and leaving the door each set their own animator flag, so both end up true.
		Assert.True(door.GetComponent<Animator>().GetBool("Open") && door.GetComponent<Animator>().GetBool("Close"));
		door.GetComponent<TriggerInteraction>().Interact();
		Assert.Equal("The door is locked.", Text("Text Info"));
		Inventory inventory = Find<Inventory>();
		inventory.AddItem(1);
		Assert.NotNull(Go("Item Key"));
		inventory.RemoveItem(1);
		Assert.Null(Go("Item Key"));
	}
}
