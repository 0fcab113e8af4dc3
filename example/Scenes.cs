// The two scenes, built in code as the Unity editor would have saved them: the objects with the names
// the scripts look up, every serialized field the scripts read, buttons wired to their handlers and
// prefabs under an inactive "Prefabs" object. The art is blank: sprites and clips are named placeholders.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
	const string MoreGamesUrl = "https://example.com/more-games";

	public static void Menu()
	{
		var camera = Obj("Main Camera", null, new Vector3(0, 3, -10));
		camera.AddComponent<Camera>();
		var listener = camera.AddComponent<AudioListener>();
		camera.AddComponent<CameraShake>();

		var prefabs = Obj("Prefabs", null, Vector3.zero, false);
		var audio = AudioPrefab(prefabs.transform);
		Set(Obj("MenuWorld").AddComponent<InitMenuWorld>(), "objects", new[] { audio });

		var canvas = Obj("Canvas");
		var menu = canvas.AddComponent<MenuManager>();
		var main = Obj("PopupMainMenu", canvas.transform);
		var levels = Obj("PopupLevels", canvas.transform, Vector3.zero, false);
		var options = Obj("PopupOptions", canvas.transform, Vector3.zero, false);
		UnityAction showMain = () => { main.SetActive(true); levels.SetActive(false); options.SetActive(false); };
		Button("btnStart", main.transform, menu.btnStart);
		Button("btnOptions", main.transform, () => { options.SetActive(true); main.SetActive(false); });
		Button("btnMoreGames", main.transform, () => menu.OpenGameURL(MoreGamesUrl));
		Button("btnQuit", main.transform, menu.btnQuit);

		var panel = Obj("PanelLevels", levels.transform);
		var levelButton = Obj("btnLevel1", panel.transform);
		Image(levelButton, "levelOpened");
		var level = levelButton.AddComponent<LevelButton>();
		levelButton.AddComponent<Button>().onClick.AddListener(level.LoadLevel);
		level.levelNumber = 1;
		level.textLevelNumber = Text("Text", levelButton.transform, "1");
		level.spriteButtonOpened = Sprite("levelOpened");
		level.spriteButtonLocked = Sprite("levelLocked");
		level.starsOpened = new GameObject[3];
		level.starsLocked = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			level.starsOpened[i] = Image(Obj("StarOpened" + (i + 1), levelButton.transform), "star").gameObject;
			level.starsLocked[i] = Image(Obj("StarLocked" + (i + 1), levelButton.transform), "starLocked").gameObject;
		}
		Button("btnBack", levels.transform, showMain);

		var sound = Button("btnSound", options.transform, menu.btnSoundOnOff);
		Button("btnBack", options.transform, showMain);

		menu.popupMainMenu = main;
		menu.popupLevels = levels;
		menu.popupOptions = options;
		menu.textLoading = Text("TextLoading", canvas.transform, "Loading...").gameObject;
		menu.textLoadingLevel = Text("TextLoadingLevel", canvas.transform, "Loading level...").gameObject;
		menu.textLoading.SetActive(false);
		menu.textLoadingLevel.SetActive(false);
		menu.soundEnabled = Sprite("soundOn");
		menu.soundDisabled = Sprite("soundOff");
		menu.imageSoundButton = Image(sound.gameObject, "soundOn");
		menu.panelLevels = panel;
		menu.levelButton = levelButton;
		menu.cameraMain = camera.GetComponent<Camera>();
		menu.cameraAudioListener = listener;
		menu.LevelMax = 6;
	}

	public static void Game()
	{
		var ground = Obj("Ground");
		Box(ground, new Vector3(0, -0.5f, 0), new Vector3(1000, 1, 1000), false);
		var spawn = Obj("SpawnPoint", null, new Vector3(0, 0.5f, 0));

		var pickPoints = Obj("PickPoints");
		var places = new (float x, float z, string address)[] {
			(60, 10, "12, Baker street"), (10, 90, "7, Maple avenu"), (-90, 30, "21, Ocean avenu"),
			(40, -120, "3, Hill street"), (150, 60, "45, Park street"), (-60, -150, "9, River street"),
			(-160, -60, "18, Lake avenu"), (120, 160, "30, Sunset avenu") };
		foreach (var p in places)
		{
			var point = Obj("PickPoint", pickPoints.transform, new Vector3(p.x, 5, p.z));
			point.AddComponent<PickDrop>().address = p.address;
			Box(point, Vector3.zero, new Vector3(8, 4, 8), true);
		}

		var outOfMap = Obj("OutOfMap");
		foreach (var side in new[] { new Vector3(300, 0, 0), new Vector3(-300, 0, 0), new Vector3(0, 0, 300), new Vector3(0, 0, -300) })
		{
			var wall = Obj("Border", outOfMap.transform, side);
			wall.AddComponent<OutOfMap>();
			Box(wall, Vector3.zero, side.x != 0 ? new Vector3(10, 20, 620) : new Vector3(620, 20, 10), true);
		}

		var waypointsRoot = Obj("Waypoints");
		var waypoints = new Waypoint[24];
		for (int i = 0; i < waypoints.Length; i++)
		{
			float a = i * Mathf.Deg2Rad * 15;
			var wp = Obj("Waypoint" + i, waypointsRoot.transform, new Vector3(120 * MathF.Sin(a), 0.5f, 120 * MathF.Cos(a)));
			waypoints[i] = wp.AddComponent<Waypoint>();
			Box(wp, Vector3.zero, new Vector3(8, 4, 8), true);
		}
		for (int i = 0; i < waypoints.Length; i++)
			waypoints[i].neighbours = new[] { waypoints[(i + 1) % waypoints.Length] };
		var brakeZone = Obj("BrakeZone", null, (waypoints[4].transform.position + waypoints[6].transform.position) / 2);
		brakeZone.tag = "BrakeZone";
		Box(brakeZone, Vector3.zero, new Vector3(30, 4, 30), true);

		Obj("ShopPreview", null, new Vector3(0, 0, -400));
		var camera = Obj("Main Camera", null, new Vector3(0, 20, -10));
		camera.transform.rotation = Quaternion.Euler(60, 0, 0);
		camera.AddComponent<Camera>();
		var listener = camera.AddComponent<AudioListener>();
		var carCamera = camera.AddComponent<RCCCarCamera>();
		var arrow = Obj("Arrow", camera.transform, new Vector3(0, -5, 10));
		arrow.AddComponent<Arrow>();
		var preview = Obj("PreviewCamera", null, new Vector3(0, 3, -408), false);
		preview.AddComponent<Camera>();
		preview.AddComponent<AudioListener>();

		var prefabs = Obj("Prefabs", null, Vector3.zero, false);
		var audio = AudioPrefab(prefabs.transform);
		var taxis = new[] {
			Taxi(prefabs.transform, "Taxi", "Yellow Cab", 0, 5, 4, 4, 1),
			Taxi(prefabs.transform, "TaxiVan", "Family Van", 2000, 4, 5, 3, 3),
			Taxi(prefabs.transform, "TaxiLimo", "Limousine", 50000, 6, 6, 5, 6) };

		var storage = Obj("Storage").AddComponent<Storage>();
		var controller = Obj("GameController").AddComponent<GameController>();
		var traffic = Obj("TrafficManager").AddComponent<TrafficManager>();
		var click = Obj("ClickSound").AddComponent<AudioSource>();
		click.clip = Clip("click");

		var canvas = Obj("Canvas");
		var game = canvas.AddComponent<GameManager>();
		var orderScreen = Obj("OrderScreen", canvas.transform);
		var controls = Obj("ControlsPanel", canvas.transform);
		var rccControls = controls.AddComponent<RCCMobileButtons>();
		var pause = Obj("PopupPause", canvas.transform, Vector3.zero, false);
		var win = Obj("PopupWin", canvas.transform, Vector3.zero, false);
		var lose = Obj("PopupLose", canvas.transform, Vector3.zero, false);
		var shop = Obj("PopupShop", canvas.transform, Vector3.zero, false);
		var map = Obj("PopupMap", canvas.transform, Vector3.zero, false);

		var orderPanel = Obj("Panel", orderScreen.transform);
		Button("PauseButton", orderPanel.transform, () => game.ButtonPause(true));
		Button("MapButton", orderPanel.transform, () => map.SetActive(true));
		game.textScores = Text("Scores", orderScreen.transform, "");
		var redDot = Obj("RedDot", orderScreen.transform);
		Set(redDot.AddComponent<BlinkUI>(), "blinkingUiComponents", new MaskableGraphic[] { Image(redDot, "redDot") });
		var order = Button("OrderPanel", orderScreen.transform, controller.ButtonConfirmOrder).gameObject;
		game.orderText = Text("Text", order.transform, "");
		Set(order.AddComponent<BlinkUI>(), "blinkingUiComponents", new MaskableGraphic[] { Image(order, "orderPanel"), game.orderText });

		Button("btnResume", pause.transform, () => { game.ButtonPause(false); orderScreen.SetActive(true); });
		Button("btnShop", pause.transform, () => { shop.SetActive(true); pause.SetActive(false); orderScreen.SetActive(false); storage.ShowPreview(); });
		Button("btnRestart", pause.transform, controller.ButtonRestart);
		Button("btnReload", pause.transform, game.ButtonRestart);
		Button("btnMenu", pause.transform, game.ButtonMainMenu);
		Button("btnMoreGames", pause.transform, () => game.OpenGameURL(MoreGamesUrl));

		Text("Text", Obj("BgPanel", win.transform).transform, "");
		Button("btnNext", win.transform, game.ButtonRestart);
		Button("btnMenu", win.transform, game.ButtonMainMenu);
		Button("btnRestart", lose.transform, game.ButtonRestart);

		game.textShopScores = Text("Scores", shop.transform, "");
		var taxiName = Text("TaxiName", shop.transform, "");
		var price = Obj("CarPrice", shop.transform);
		Text("Text", price.transform, "");
		var buy = Button("btnBuy", shop.transform, storage.BuyTaxi).gameObject;
		var play = Button("btnPlay", shop.transform, () => {
			storage.PlayButton(); game.PlayButton(); game.ButtonPauseNoAds(false);
			shop.SetActive(false); orderScreen.SetActive(true); storage.HidePreview(); }).gameObject;
		Button("btnNext", shop.transform, storage.ShowNext);
		Button("btnPrev", shop.transform, storage.ShowPrevious);
		Button("btnBack", shop.transform, () => {
			game.ResumeButton(); shop.SetActive(false); pause.SetActive(true); storage.HidePreview(); });

		var mapView = Obj("Map", map.transform);
		mapView.AddComponent<RectTransform>().rect = new Rect(0, 0, 300, 300);
		var minimap = mapView.AddComponent<Map>();
		minimap.playerIcon = Image(Obj("PlayerIcon", mapView.transform), "playerIcon").transform;
		minimap.pickIcon = Image(Obj("PickIcon", mapView.transform), "pickIcon").transform;
		minimap.dropIcon = Image(Obj("DropIcon", mapView.transform), "dropIcon").transform;
		minimap.worldSizeX = minimap.worldSizeZ = 600;
		minimap.offset = new Vector3(300, 0, 300);
		Button("btnClose", map.transform, () => map.SetActive(false));

		var civilian = Obj("Civilian", prefabs.transform);
		civilian.AddComponent<Animator>();
		Box(civilian, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f), true);
		civilian.AddComponent<Rigidbody>().isKinematic = true;
		civilian.AddComponent<Civilian>();

		Set(storage, "taxiPrefabs", taxis);
		Set(storage, "mainCamera", camera);
		Set(storage, "previewCamera", preview);
		Set(storage, "ScoreText", game.textShopScores);
		Set(storage, "buyButton", buy);
		Set(storage, "playButton", play);
		Set(storage, "carPrice", price);
		Set(storage, "taxiName", taxiName);
		Set(storage, "speedBar", Bar("SpeedBar", shop.transform, () => storage.Upgrade("speed")));
		Set(storage, "brakeBar", Bar("BrakeBar", shop.transform, () => storage.Upgrade("brake")));
		Set(storage, "steeringBar", Bar("SteeringBar", shop.transform, () => storage.Upgrade("steering")));
		Set(storage, "prestigeBar", Bar("PrestigeBar", shop.transform, () => storage.Upgrade("prestige")));

		Set(controller, "nextClientRangeMin", 20f);
		Set(controller, "rccCarCamera", carCamera);
		Set(controller, "spawnPoint", spawn.transform);
		Set(controller, "rccControls", rccControls);
		Set(controller, "civilianPrefabs", new[] { civilian });
		Set(controller, "pickPointsContainer", pickPoints.transform);

		Set(traffic, "waypointContainer", waypointsRoot.transform);
		Set(traffic, "civilianCarPrefabs", new[] { CivilianCar(prefabs.transform) });
		Set(traffic, "carsMaxCount", 10);

		game.isDebug = false;
		game.defaultScore = 10000;
		game.popupPause = pause;
		game.popupWin = win;
		game.popupLose = lose;
		game.popupShop = shop;
		game.popupMap = map;
		game.orderScreen = orderScreen;
		game.controlsPanel = controls;
		game.starsEnabled = game.starsDisabled = new GameObject[0];
		game.arrow = arrow;
		game.cameraMain = camera.GetComponent<Camera>();
		game.cameraAudioListener = listener;
		game.soundEffects = click;
		game.redDot = redDot;
		game.orderPanel = order;
		Set(game, "staticObjects", new[] { audio });
	}

	static GameObject Taxi(Transform prefabs, string name, string shopName, int price, int speed, int steering, int brake, int prestige)
	{
		var taxi = Obj(name, prefabs);
		var car = taxi.AddComponent<Car>();
		car.nameInShop = shopName;
		car.price = price;
		car.speed.val = speed;
		car.steering.val = steering;
		car.brake.val = brake;
		car.prestige.val = prestige;
		taxi.AddComponent<RCCCarControllerV2>().enabled = false;
		taxi.AddComponent<Rigidbody>().isKinematic = true;
		Box(taxi, new Vector3(0, 0.5f, 0), new Vector3(2, 1.5f, 4.5f), false);
		return taxi;
	}

	static GameObject CivilianCar(Transform prefabs)
	{
		var car = Obj("CivilianCar", prefabs);
		var body = car.AddComponent<Rigidbody>();
		body.mass = 400;
		Box(Obj("Body", car.transform), new Vector3(0, 0.5f, 0), new Vector3(2, 1.5f, 4), false);
		var script = car.AddComponent<CivilianCar>();
		foreach (var (wheel, x, z) in new[] { ("FL", -0.8f, 1.3f), ("FR", 0.8f, 1.3f), ("RL", -0.8f, -1.3f), ("RR", 0.8f, -1.3f) })
		{
			Set(script, wheel + "_Wheel", Obj(wheel + "_Wheel", car.transform, new Vector3(x, 0, z)).transform);
			var collider = Obj(wheel + "_WheelCollider", car.transform, new Vector3(x, 0, z)).AddComponent<WheelCollider>();
			collider.radius = 0.4f;
			Set(script, wheel + "_WheelCollider", collider);
		}
		return car;
	}

	static Bar Bar(string name, Transform parent, UnityAction upgrade)
	{
		var bar = Obj(name, parent);
		var slider = Obj("Bar", bar.transform);
		slider.AddComponent<Slider>();
		Image(Obj("FillAdd", Obj("Fill Area", slider.transform).transform), "fill");
		Text("ParamText", bar.transform, name.Replace("Bar", ""));
		Button("BuyButton", bar.transform, upgrade);
		Text("Text", Obj("UpgradePrice", bar.transform).transform, "");
		return bar.AddComponent<Bar>();
	}

	static GameObject AudioPrefab(Transform prefabs)
	{
		var audio = Obj("Audio", prefabs);
		var controller = audio.AddComponent<AudioController>();
		audio.AddComponent<AudioSource>().loop = true;
		for (int i = 1; i <= 3; i++) Obj("Source" + i, audio.transform).AddComponent<AudioSource>();
		foreach (var clip in new[] { "gameMusic", "menuMusic", "gotOrderClip", "confirmOrderClip", "buyCar", "noMoney" })
			Set(controller, clip, Clip(clip));
		return audio;
	}

	static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3), bool active = true)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		go.SetActive(active);
		return go;
	}

	static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		var box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
	}

	static Text Text(string name, Transform parent, string text)
	{
		var t = Obj(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Image Image(GameObject go, string sprite)
	{
		var image = go.AddComponent<Image>();
		image.sprite = Sprite(sprite);
		return image;
	}

	static Button Button(string name, Transform parent, UnityAction onClick)
	{
		var button = Obj(name, parent).AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	static Sprite Sprite(string name) { return new Sprite { name = name }; }
	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	// Sets a serialized field, private ones too, as the scene file would.
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
