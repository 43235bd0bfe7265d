// The start program's level setup: builds in code what each level's scene would hold (names, tags,
// components, inspector values, blank placeholder textures/clips/skins, prefabs). No game behaviour here.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Levels
{
	// ---- Inspector values no file holds, stated in this one place ----
	public const int Town = 4, Dungeon = 5, Chamber = 14, Intro = 2, Credits = 10, Blackjack = 11;
	/// <summary>
	/// Register gives each of these level numbers the same loading-screen builder, so adding a
	/// number here is enough to make it a loading level.
	/// </summary>
	public static readonly int[] Loading = { 6, 7, 8, 9, 13 };
	/// <summary>
	/// Sixteen entries, one for each of the sixteen SpellEffect prefabs World makes. World hands
	/// Spells a clone, so changes made in play never reach this table.
	/// </summary>
	public static readonly int[] SpellDmgs = { 20, 25, 30, 35, 40, 45, 50, 55, 45, 50, 60, 55, 70, 80, 90, 120 };
	/// <summary>
	/// Same order as SpellDmgs: index i of both arrays describes the same spell.
	/// </summary>
	public static readonly int[] SpellCosts = { 15, 18, 20, 22, 25, 28, 30, 32, 35, 40, 42, 45, 50, 55, 60, 80 };
	// Dungeon enemies by the names NPCHandler.Start rolls stats for, with the mobID of Combat's attack kind
	// (0 arrow, 1 melee, 2 fireball, 3/4 bite, 5 growl, 6 heal, 7 demon, 8 mana drain, 9 melee).
	public static readonly (string name, int mobID)[] Enemies = { ("Bandit", 0), ("Dark Knight", 1), ("Pyromage", 2),
		("Giant Spider", 3), ("Giant Gel", 4), ("Cerberus", 5), ("Dark Healer", 6), ("Demon", 7), ("Enchantress", 8), ("Barbarian", 9) };
	// Town NPCs by the names Interactor dispatches on: the first nine on the row z = 10, the rest on z = -10,
	// x = -40, -30, ... 40 (10 apart, so each is alone within the 5/7-unit reach). Player starts at the origin.
	public static readonly string[] TownNpcs = { "Callum", "Damian", "Luke", "Eric", "Bart", "Archmage Ean", "Billy", "David", "Rey",
		"Beggar", "Kristin", "Julianna", "Secret Door", "ArenaDoor", "Storage Chest", "=D", "Dungeon Door", "Portal" };
	/// <summary>
	/// i % 9 restarts x for the second row. i = 0 gives (-40, 0, 10), i = 8 gives (40, 0, 10), i =
	/// 9 ("Beggar") gives (-40, 0, -10) and i = 17 ("Portal") gives (40, 0, -10). An index of 18
	/// would land on Beggar's spot.
	/// </summary>
	public static Vector3 NpcPos(int i) => new Vector3(-40 + 10 * (i % 9), 0, i < 9 ? 10 : -10);
	// Dungeon: enemy i at (-45 + 10 i, 0, 15); stairs and the chest on z = -10; Secret Boss of the chamber at (0, 0, 15).
	public static readonly Vector3 FishingSpot = new Vector3(-50, 0, 0), Descend = new Vector3(0, 0, -10),
		Ascend = new Vector3(10, 0, -10), ChestPos = new Vector3(-10, 0, -10);
	/// <summary>
	/// PlayerRadius sizes the CharacterController, NpcRadius the colliders of NPCs, enemies, stairs
	/// and chest, and PickupRadius the trigger colliders of dropped items and gold.
	/// </summary>
	public const float CameraHeight = 20, IntroScrollSpeed = 20, PlayerRadius = 0.5f, NpcRadius = 1, PickupRadius = 0.5f;
	/// <summary>
	/// The boss shares Bandit's mobID, so Combat gives it the arrow attack kind.
	/// </summary>
	public const int SecretBossMobID = 0;

	/// <summary>
	/// Assets rebuilds skin and exitButton at every level load. Core, Handler and the level
	/// builders read them, so every builder calls Assets, directly or through World, first.
	/// </summary>
	static GUISkin skin;
	static Texture exitButton;

	/// <summary>
	/// Settings run before any level is registered, so the API address and platform are set before
	/// any level is built. Each later call ties one level number to the lambda that builds its
	/// objects.
	/// </summary>
	public static void Register()
	{
		Save.Settings();
		// TownObjects looks up "Player", "PlayerScript", "HUD", "Joystick" and "AttackHotkey" by
		// name, so World must run before it.
		Engine.RegisterLevel(Town, () => { World(Vector3.zero); TownObjects(); });
		Engine.RegisterLevel(Dungeon, () => { World(Vector3.zero); DungeonObjects(); });
		// The chamber gets the full World set before the realm and its single enemy. isBoss is set
		// on the NPCHandler that Enemy returns.
		Engine.RegisterLevel(Chamber, () => { World(Vector3.zero); Add<SecretRealm>(Obj("SecretRealm"));
			Enemy("Secret Boss", SecretBossMobID, new Vector3(0, 0, 15)).isBoss = true; });
		foreach (int i in Loading)
			Engine.RegisterLevel(i, () => { Assets(); var l = Add<LoadingScreen>(Obj("LoadingScreen")); l.skin = skin;
				l.loadingbg = Tex2D("loadingbg"); l.WhiteText = Style("WhiteText"); l.WhiteTextSmall = Style("WhiteTextSmall"); });
		// Intro gets its own Player and Destiny from Core but no World, and takes destiny through
		// the Player.
		Engine.RegisterLevel(Intro, () => { Assets(); var p = Core(); var t = Add<Intro>(Obj("Intro")); t.destiny = p.destiny; t.skin = skin;
			t.scrollSpeed = IntroScrollSpeed; t.storyImgs = new[] { Tex2D("story0"), Tex2D("story1") }; });
		Engine.RegisterLevel(Credits, () => { Assets(); var c = Add<Credits>(Obj("Credits")); c.skin = skin; c.cred = Style("cred"); c.credBg = A<Texture>("credBg"); });
		// Blackjack also builds a bare Player through Core. Its card textures "card0" to "card51"
		// are indexed by card number.
		Engine.RegisterLevel(Blackjack, () => { Assets(); var b = Add<BlackjackMinigame>(Obj("Blackjack")); b.player = Core(); b.skin = skin;
			b.card = Enumerable.Range(0, 52).Select(i => A<Texture>("card" + i)).ToArray(); });
	}

	// ---- small makers ----
	static GameObject Obj(string name, Vector3 pos = default, string tag = null)
	{
		// pos defaults to the origin. The tag is assigned only when one is given.
		var g = new GameObject(name);
		g.transform.position = pos;
		if (tag != null) g.tag = tag;
		return g;
	}
	static T Add<T>(GameObject g) where T : Component, new() => g.AddComponent<T>();
	/// <summary>
	/// Returns the GameObject rather than the collider, so calls can nest as Col(Obj(...), r).
	/// </summary>
	static GameObject Col(GameObject g, float r, bool trigger = false) { var c = g.AddComponent<Collider>(); c.radius = r; c.isTrigger = trigger; return g; }
	/// <summary>
	/// A named blank asset. Its name is what Program's screen, inspect and send commands print for
	/// the reference.
	/// </summary>
	static T A<T>(string name) where T : Object, new() => new T { name = name };
	static Texture2D Tex2D(string name) { var t = new Texture2D(1, 1, TextureFormat.ARGB32, false); t.name = name; return t; }
	/// <summary>
	/// Names count up from name + "0": Clips("grunt ", 3) yields "grunt 0", "grunt 1" and "grunt
	/// 2". NPCHandler plays storeSfx up to index 11, hence Handler's 12 store clips.
	/// </summary>
	static AudioClip[] Clips(string name, int n) => Enumerable.Range(0, n).Select(i => A<AudioClip>(name + i)).ToArray();
	static GUIStyle Style(string name) => new GUIStyle { name = name };
	/// <summary>
	/// A collider is added only when radius is above zero. The object is then handed to
	/// Engine.Prefab, and what that returns is stored.
	/// </summary>
	static GameObject Prefab(string name, string tag = null, float radius = 0, bool trigger = false)
	{
		var g = Obj(name, default, tag);
		if (radius > 0) Col(g, radius, trigger);
		return Engine.Prefab(g);
	}
	/// <summary>
	/// A 64 by 64 pixel inset at (x, y). Program's touch command aims at its centre, so SpellCast,
	/// whose object sits at the origin, is touched at (752, 48).
	/// </summary>
	static GUITexture Hotkey(string name, float x, float y)
	{
		var t = Add<GUITexture>(Obj(name));
		t.pixelInset = new Rect(x, y, 64, 64);
		return t;
	}

	static void Assets()
	{
		skin = A<GUISkin>("skin");
		// Forty-eight custom styles, named "custom0" to "custom47".
		skin.customStyles = Enumerable.Range(0, 48).Select(i => Style("custom" + i)).ToArray();
		exitButton = A<Texture>("close");
	}

	// Destiny with its Player ("PlayerScript") and the light Destiny.Awake may shadow.
	static Player Core()
	{
		// The Player component lives on its own "PlayerScript" object, apart from the "Player"
		// object World builds. TownObjects finds it by that name.
		var p = Add<Player>(Obj("PlayerScript"));
		var d = Add<Destiny>(Obj("Destiny"));
		// Player and Destiny point at each other.
		d.player = p; d.hashKey = string.Empty;
		p.destiny = d;
		p.sfx = Clips("player sfx ", 3);
		p.achievementUnlocked = new List<bool>();
		// Forty achievement IDs and descriptions, aligned by index. The unlocked list starts
		// empty.
		p.achievementIDs = Enumerable.Range(0, 40).Select(i => "Achievement " + i).ToArray();
		p.achievementDescs = Enumerable.Range(0, 40).Select(i => "Description of achievement " + i).ToArray();
		// A trigger prefab; World hands this same emitter to DropHandler.
		p.itemEmitter = Prefab("ItemEmitter", "ITEMDROP", PickupRadius, true);
		p.playertf = Prefab("PlayerModel");
		var n = Add<Notification>(Obj("Notification"));
		n.skin = skin; n.bg = A<Texture>("notification bg"); n.exitButton = exitButton;
		// The notification is built as a live object and then turned into a prefab through
		// Engine.Prefab.
		p.notificationObject = Engine.Prefab(n.gameObject);
		Add<Light>(Obj("Directional Light", new Vector3(0, 30, 0)));
		return p;
	}

	static NPCHandler Handler(GameObject g)
	{
		// Every NPCHandler, town or enemy, gets the full shop kit: 12 store clips, 121 item icons
		// indexed by an item's icon field, and 8 cell styles indexed by its style field.
		var h = Add<NPCHandler>(g);
		h.skin = skin; h.exitButton = exitButton;
		h.storeSfx = Clips("store sfx ", 12);
		h.itemIcons = Enumerable.Range(0, 121).Select(i => A<Texture>("icon" + i)).ToArray();
		h.InvButton = Style("InvButton");
		h.InvButtonz = Enumerable.Range(0, 8).Select(i => Style("InvButton" + i)).ToArray();
		h.goldFont = Style("goldFont"); h.QuanLabel = Style("QuanLabel");
		h.goldBg = A<Texture>("goldBg"); h.goldIcon = A<Texture>("goldIcon");
		h.lulzFace = A<Texture>("lulzFace"); h.bsod = A<Texture>("bsod");
		return h;
	}

	// The objects every playable level holds: player, camera, HUD, combat, spells, drops, quests, handlers.
	static void World(Vector3 start)
	{
		// Order matters: Assets fills skin and exitButton, and Core makes the Player that every
		// later part is wired to.
		Assets();
		var p = Core();
		var hud = Add<HUD>(Obj("HUD"));
		hud.skin = skin; hud.invsfx = Clips("inv sfx ", 2);

		// Program's stick command finds CameraRelativeControl through this "Player" tag.
		var pl = Obj("Player", start, "Player");
		var ch = Add<CharacterController>(pl); ch.radius = PlayerRadius; ch.height = 2;
		var tap = Add<TapControl>(pl);
		var anim = Add<AnimationController>(pl);
		// Twelve hero pieces, children of the player, each named "Hero " plus Player.GetType for
		// slots 0 to 11.
		Add<BuildHero>(pl).pieces = Enumerable.Range(0, 12).Select(i => { var g = Obj("Hero " + p.GetType(i), start); g.transform.parent = pl.transform; return g; }).ToArray();
		Add<Animation>(pl);
		var crc = Add<CameraRelativeControl>(pl);

		// The camera starts CameraHeight above the start point. NPCHandler finds it by the name
		// "Camera" to place store sounds.
		var camGo = Obj("Camera", start + new Vector3(0, CameraHeight, 0), "MainCamera");
		camGo.transform.parent = pl.transform; // the top-down camera rides above the player
		Add<Camera>(camGo); Add<AudioSource>(camGo);
		var it = Add<Interactor>(camGo);
		// One Trap prefab is shared by Interactor and CameraRelativeControl.
		var trap = Prefab("Trap");
		it.skin = skin; it.nameText = Style("nameText"); it.player = p; it.trap = trap; it.open = A<AudioClip>("chest open");
		it.healthBar = A<Texture>("healthBar"); it.targetbg = A<Texture>("targetbg");
		// Spell, item and mana hotkeys sit 80 pixels apart on y = 16, with attack at (720, 96).
		// CameraRelativeControl gets the same three hotkey instances.
		it.spellCast = Hotkey("SpellCast", 720, 16); it.itemHotkey = Hotkey("ItemHotkey", 640, 16);
		it.manaHotkey = Hotkey("ManaHotkey", 560, 16); it.atkButton = Hotkey("AttackHotkey", 720, 96);

		var joy = Obj("Joystick");
		crc.MoveJoystick = Add<UMJDemo_Joystick>(joy);
		crc.AttackButton = Add<UMJDemo_Button>(Obj("Attack"));
		crc.InteractButton = Add<UMJDemo_Button>(Obj("Interact"));
		crc.PickupButton = Add<UMJDemo_Button>(Obj("Pickup"));
		crc.cameraTransform = camGo.transform; crc.cameraObject = camGo; crc.animationController = anim;
		crc.spellCast = it.spellCast; crc.itemHotkey = it.itemHotkey; crc.manaHotkey = it.manaHotkey;
		crc.p = p; crc.inter = it; crc.drink = A<AudioClip>("drink"); crc.trap = trap;
		crc.healthFX = Prefab("HealthFX"); crc.manaFX = Prefab("ManaFX");

		var cmb = Add<Combat>(Obj("Combat"));
		cmb.p = p; cmb.inter = it; cmb.tc = tap;
		cmb.TextPrefab = Prefab("FloatingText"); cmb.hitEffect = Prefab("HitEffect"); cmb.healEffect = Prefab("HealEffect");
		cmb.arrow = Projectile("Arrow"); cmb.fireball = Projectile("FireballProjectile");
		cmb.attackGrunts = Clips("grunt ", 3);
		cmb.bowSwish = A<AudioClip>("bow swish"); cmb.firecast = A<AudioClip>("fire cast"); cmb.swordClash = A<AudioClip>("sword clash");
		cmb.spiderAtk = A<AudioClip>("spider attack"); cmb.dogGrowl = A<AudioClip>("dog growl"); cmb.demonAtk = A<AudioClip>("demon attack");

		var sp = Add<Spells>(Obj("Spells"));
		sp.spellEffects = Enumerable.Range(0, 16).Select(i => Prefab("SpellEffect" + i)).ToArray();
		sp.p = p; sp.player = pl; sp.SpellDmgs = (int[])SpellDmgs.Clone(); sp.SpellCosts = (int[])SpellCosts.Clone();
		crc.spells = sp;

		var dh = Add<DropHandler>(Obj("DropHandler"));
		// Gold pickups get trigger colliders of PickupRadius, like the item emitter.
		dh.goldPrefab = Prefab("Gold", null, PickupRadius, true); dh.itemEmitter = p.itemEmitter; dh.legendBeam = Prefab("LegendBeam"); dh.p = p;
		Add<QuestGenerator>(Obj("QuestGen")).p = p;
		var nh = Handler(Obj("NPCHandler"));
		nh.player = p; nh.destiny = p.destiny; nh.inter = it; nh.hud = hud;

		var cs = Add<ControllerSwitch>(Obj("ControllerSwitch"));
		// ControllerSwitch gets both input schemes: the joystick with camera-relative control, and
		// tap control.
		cs.joystick = joy; cs.camControl = crc; cs.tapcontrol = tap;
		var hk = Add<HotkeyUpdater>(Obj("HotkeyUpdater"));
		hk.player = p; hk.hpots = Add<GUIText>(Obj("HealthPotCount")); hk.mpots = Add<GUIText>(Obj("ManaPotCount"));
	}

	static GameObject Projectile(string name)
	{
		// Projectiles carry a solid collider of radius 0.25 and an explosion prefab named after
		// them, e.g. "ArrowExplosion".
		var g = Prefab(name, null, 0.25f);
		Add<Projectile>(g).explosion = Prefab(name + "Explosion");
		return g;
	}

	static void TownObjects()
	{
		// World returns nothing, so the objects it built are found by name.
		var pl = GameObject.Find("Player");
		var p = GameObject.Find("PlayerScript").GetComponent<Player>();
		var crc = pl.GetComponent<CameraRelativeControl>();
		for (int i = 0; i < TownNpcs.Length; i++)
			Col(Obj(TownNpcs[i], NpcPos(i), "NPC"), NpcRadius, TownNpcs[i] == "Portal");
		// The Portal component and its floating label go on the collider object just made.
		var portal = GameObject.Find("Portal");
		var po = Add<Portal>(portal);
		po.destiny = p.destiny; po.skin = skin; po.sfx = Clips("portal sfx ", 1);
		var fl = Add<FloatingLabel>(portal); fl.labelText = "Dungeon Level "; fl.p = p;

		var f = Add<Fishing>(Obj("Fishing", FishingSpot));
		f.player = pl; f.p = p; f.hud = GameObject.Find("HUD").GetComponent<HUD>(); f.skin = skin; f.bg = A<Texture>("fishing bar");
		f.tapcontrol = pl.GetComponent<TapControl>(); f.camControl = crc; f.joystick = GameObject.Find("Joystick");
		f.atkbutton = GameObject.Find("AttackHotkey").GetComponent<GUITexture>();
		var path = Add<iTweenPath>(Obj("FishPath"));
		path.pathName = "FishPath";
		// Three nodes one unit below the fishing spot form a triangle. The fish follows it through
		// the shared path name "FishPath".
		path.nodes = new List<Vector3> { FishingSpot + new Vector3(-3, -1, -3), FishingSpot + new Vector3(3, -1, -3), FishingSpot + new Vector3(0, -1, 3) };
		Add<FishSwim>(Obj("Fish", FishingSpot)).pathName = "FishPath";

		// A second camera 40 units up, following the player for the minimap.
		var mini = Obj("MinimapCamera", new Vector3(0, 40, 0));
		Add<Camera>(mini); Add<CamController>(mini);
		var ft = Add<FollowTransform>(mini); ft.targetTransform = pl.transform;
		Add<PositionGUITexture>(Hotkey("MinimapFrame", 500, 400).gameObject);
	}

	static NPCHandler Enemy(string name, int mobID, Vector3 pos)
	{
		// Enemies are tagged ENEMY and get a solid NpcRadius collider. mobID selects the attack
		// kind.
		var h = Handler(Col(Obj(name, pos, "ENEMY"), NpcRadius));
		h.mobID = mobID;
		Add<Animation>(h.gameObject);
		return h;
	}

	static void DungeonObjects()
	{
		// Enemy i stands at x = -45 + 10 i on z = 15: Bandit at -45 and Barbarian at 45.
		for (int i = 0; i < Enemies.Length; i++)
			Enemy(Enemies[i].name, Enemies[i].mobID, new Vector3(-45 + 10 * i, 0, 15));
		// The stairs are tagged NPC, like the town NPCs.
		Col(Obj("Decend Dungeon", Descend, "NPC"), NpcRadius);
		Col(Obj("Ascend Dungeon", Ascend, "NPC"), NpcRadius);
		// The chest is tagged LOOT and becomes a LootableObject.
		var chest = Col(Obj("Chest", ChestPos, "LOOT"), NpcRadius);
		Add<LootableObject>(chest); Add<Animation>(chest);
	}
}
