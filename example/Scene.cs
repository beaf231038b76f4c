// The scene, built the way Unity's inspector would have set it up: objects, components, the fields the
// code reads, the buttons' and toggles' handlers, prefabs as objects under an inactive holder, and
// placeholder art (sprite names only) and sound (blank clips).
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	// What a checkbox in the settings turns on or off: no option of the game, so it only says it.
	public class CheckboxReceiver : MonoBehaviour
	{
		/// <summary>
		/// Wired as the settings view's Vibration checkbox `eventReceiver` in MakeViews, so each
		/// change of that checkbox logs its object name and new state.
		/// </summary>
		void SM_OnActivate(bool on)
		{
			Debug.Log("[Checkbox] " + name + (on ? " on" : " off"));
		}
	}

	/// <summary>
	/// Builds the whole UI hierarchy in code and keeps the references that Player reads. All
	/// objects are made under inactive holders and wired before the root is switched on.
	/// </summary>
	public class Scene
	{
		/// <summary>
		/// The root is scaled by 1/640, so a 640-pixel widget spans one world unit. With the
		/// camera's orthographicSize of 1 the screen is two units tall, which is 1280 pixels and
		/// the height of every full-screen background here.
		/// </summary>
		public const float PixelsPerUnit = 640f;
		/// <summary>
		/// One type per bin slot, left to right: slot 1 takes Food and slot 5 Metal.
		/// </summary>
		public static readonly TrashType[] BinTypes = { TrashType.Food, TrashType.Glass, TrashType.Paper, TrashType.Plastic, TrashType.Metal };
		/// <summary>
		/// Each key becomes a blank clip of the same name, one second long except Bin_full at two.
		/// </summary>
		public static readonly string[] SoundKeys = { "Add_Coins", "Add_Score", "Game_complete", "Heap_tap", "High_Score",
			"Item_parking_into_slot", "Item_swap", "PurcaseComplete", "Toxic_tap", "Bin_full" };

		/// <summary>
		/// Root holds everything live. Prefabs stays inactive, so its children are only templates
		/// and their scripts never start there.
		/// </summary>
		public GameObject Root, Prefabs;
		public MainViewManager Main;
		public MenuViewManager Menu;
		public GameViewManager Game;
		public GameView Board;
		public GameController Controller;
		/// <summary>
		/// Both arrays have exactly five entries, filled by MakeBoard: index c is column c+1 and
		/// the bin slot under it.
		/// </summary>
		public readonly ColumnController[] Columns = new ColumnController[5];
		public readonly Transform[] BinSlots = new Transform[5];
		PopupStack popups;
		/// <summary>
		/// One combo display shared by all five bins; MakeCombo must run before MakeBin reads it.
		/// </summary>
		ComboStaff combo;

		public static Scene Build()
		{
			Scene s = new Scene();
			s.Make();
			// Unity runs every active script's Start in the first frame, before any touch can come.
			Engine.Frame();
			// After this frame, every active script has run its Start.
			return s;
		}

		// ---------- helpers ----------

		static GameObject Node(Transform parent, string name, float x = 0, float y = 0)
		{
			// Setting transform.parent keeps the world position, rotation and scale. The three
			// local values are therefore set afterwards, so coordinates are in the parent's pixels
			// and children take on the root's 1/640 scale instead of being compensated for it.
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.parent = parent;
			go.transform.localPosition = new Vector3(x, y, 0);
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			return go;
		}

		static GameObject Off(GameObject go)
		{
			// Returns the same object so it can wrap a constructor call inline.
			go.SetActive(false);
			return go;
		}

		static T Widget<T>(GameObject go, int depth, int w, int h) where T : UIWidget
		{
			T t = go.AddComponent<T>();
			// Depth orders widgets within a panel: higher draws on top.
			t.depth = depth;
			t.width = w;
			t.height = h;
			return t;
		}

		static UILabel Label(Transform parent, string name, float x, float y, int depth, string key = null)
		{
			UILabel l = Widget<UILabel>(Node(parent, name, x, y), depth, 300, 60);
			// With a key, UILocalize fills the text from the localization files; labels without
			// one stay empty until game code sets them.
			if (key != null)
				l.gameObject.AddComponent<UILocalize>().key = key;
			return l;
		}

		static UISprite Sprite(Transform parent, string name, string sprite, float x, float y, int depth, int w = 100, int h = 100)
		{
			UISprite s = Widget<UISprite>(Node(parent, name, x, y), depth, w, h);
			// A null sprite name is placeholder art; Player's `show` skips unnamed sprites.
			s.spriteName = sprite;
			return s;
		}

		static BoxCollider2D Box(GameObject go, float w, float h)
		{
			BoxCollider2D c = go.AddComponent<BoxCollider2D>();
			// The collider is given the widget's size in local pixels, so the touch area matches
			// what is drawn.
			c.size = new Vector2(w, h);
			return c;
		}

		static EventDelegate Call(MonoBehaviour target, string method)
		{
			// The method is named as text and is resolved on the target when the delegate fires.
			return new EventDelegate(target, method);
		}

		// A toggle's handler that takes the toggle's value.
		static EventDelegate CallWithValue(MonoBehaviour target, string method, UIToggle toggle)
		{
			EventDelegate d = new EventDelegate(target, method);
			// Binds the first parameter to the toggle's "value" property, so the handler gets the
			// toggle's state at call time rather than a fixed value.
			d.parameters[0] = new EventDelegate.Parameter(toggle, "value");
			return d;
		}

		static GameObject Button(Transform parent, string name, string key, float x, float y, int depth, params EventDelegate[] onClick)
		{
			// A button is a sprite widget with a collider of the same size and a UIButton firing
			// all given delegates. Its label sits one depth higher so it draws over the
			// background; a null key gives no label.
			GameObject go = Node(parent, name, x, y);
			Widget<UISprite>(go, depth, 200, 80);
			Box(go, 200, 80);
			go.AddComponent<UIButton>().onClick.AddRange(onClick);
			if (key != null)
				Label(go.transform, "Label", 0, 0, depth + 1, key);
			return go;
		}

		static UIToggle Toggle(Transform parent, string name, string key, float x, float y, int depth, bool startsActive)
		{
			GameObject go = Node(parent, name, x, y);
			Widget<UISprite>(go, depth, 200, 80);
			Box(go, 200, 80);
			UIToggle t = go.AddComponent<UIToggle>();
			// Sets only the starting state; callers add any onChange handlers themselves.
			t.startsActive = startsActive;
			Label(go.transform, "Label", 0, 0, depth + 1, key);
			return t;
		}

		static T View<T>(Transform parent, string name, string title, bool isTitle, bool isCoins, bool figure) where T : Component
		{
			// Every view starts inactive, with its own UIPanel and a disabled TweenAlpha, the pair
			// that Player's fading report looks for. The view's own component T is added last,
			// after the ViewStuff settings are filled in.
			GameObject go = Off(Node(parent, name));
			go.AddComponent<UIPanel>();
			go.AddComponent<TweenAlpha>().enabled = false;
			ViewStuff vs = go.AddComponent<ViewStuff>();
			vs.title = title;
			vs.isTitle = isTitle;
			vs.isCoins = isCoins;
			vs.trasherOn = figure;
			return go.AddComponent<T>();
		}

		// A popup prefab: its own panel above the views, a scale-in tween and a background that takes
		// every touch behind it.
		GameObject PopupRoot(string name, int depth)
		{
			GameObject go = Node(Prefabs.transform, name);
			// Popup depths order the popup panels: pause 10, tutorial 12, upgrade, unlock and
			// not-enough-coins 15, confirm, save-me and info 20, and blocker 30 on top.
			go.AddComponent<UIPanel>().depth = depth;
			TweenScale ts = go.AddComponent<TweenScale>();
			ts.from = new Vector3(0.8f, 0.8f, 1f);
			ts.to = Vector3.one;
			ts.duration = 0.2f;
			ts.enabled = false;
			// The 720 x 1280 background with a collider of the same size covers the whole screen.
			Sprite(go.transform, "Background", null, 0, 0, 0, 720, 1280);
			Box(go.transform.Find("Background").gameObject, 720, 1280);
			return go;
		}

		static TextAsset Text(string path)
		{
			// `as` gives null rather than throwing when the loaded asset is missing or not a
			// TextAsset.
			return Resources.Load(path, typeof(TextAsset)) as TextAsset;
		}

		// ---------- the scene ----------

		void Make()
		{
			// Both holders start inactive, and Root is switched on only at the end of Make. No
			// component under it gets Awake or OnEnable until every field below has been assigned.
			Prefabs = Off(Node(null, "Prefabs"));
			Root = Off(Node(null, "UI Root"));
			Root.transform.localScale = Vector3.one * (1f / PixelsPerUnit);
			Root.AddComponent<UIRoot>();
			Root.AddComponent<UIPanel>();
			popups = Root.AddComponent<PopupStack>();
			Transform root = Root.transform;

			GameObject cam = Node(root, "Camera");
			// The MainCamera tag is what lets Camera.main find this camera.
			cam.tag = "MainCamera";
			Camera camera = cam.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 1;
			cam.AddComponent<UICamera>();

			// Prefabs come first because managers and views look them up by name through Prefab,
			// which fails on a missing child.
			MakePrefabs();
			// Managers come before views because the shop's Restore button and the settings'
			// Language button are wired to manager components.
			MakeManagers(root);
			MakeViews(root, camera);

			Root.SetActive(true);
		}

		void MakeManagers(Transform root)
		{
			Transform m = Node(root, "Managers").transform;

			SetLocalization loc = Node(m, "SetLocalization").AddComponent<SetLocalization>();
			// One localization file per language, loaded from Resources by the language's name.
			foreach (string lang in new[] { "English", "Russian" })
				loc.localizationList.Add(new SetLocalization.ListLocalizationFiles { localizationFile = Text(lang) });

			GameSoundManager sounds = Node(m, "GameSoundManager").AddComponent<GameSoundManager>();
			foreach (string key in SoundKeys)
				sounds.newListd.Add(new GameSoundManager.ListAudioClip { KeyCode = key, audioClip = new AudioClip(key, key == "Bin_full" ? 2f : 1f) });

			ShopManager shop = Node(m, "ShopManager").AddComponent<ShopManager>();
			shop.configInternal = Text("Shop/InternalProducts");
			shop.configExternal = Text("Shop/ExternalProducts");
			// Purchases are not checked with a server, and the live-save sku is kept out of the
			// store's product list.
			shop.verifyPurchaseByServer = false;
			shop.notToStoreProducts.Add(GameSettings.Instance.liveSaveSku);

			CacheManager cache = Node(m, "CacheManager").AddComponent<CacheManager>();
			cache.prefabGameObject = Prefabs.transform.Find("TrashItem").gameObject;
			// The cache copies the TrashItem prefab; the pool holds 120 pieces.
			cache.sizeListTrashItems = 120;

			Node(m, "TutorialController").AddComponent<TutorialController>().tutorialPopup = Prefab("TutorialPopup");

			UnityAdsController ads = Node(m, "UnityAdsController").AddComponent<UnityAdsController>();
			ads.androidAppId = "game";
			// Ads run in test mode.
			ads.testMode = true;

			Node(m, "RateUsAlertManager").AddComponent<RateUsAlertManager>().androidId = "game";
			Node(m, "AnaliticsEventMenager").AddComponent<AnaliticsEventMenager>();
			Node(m, "AchievementsController").AddComponent<AchievementsController>();
			Node(m, "IAPAlertTrigger").AddComponent<IAPAlertTrigger>();
			Node(m, "MobileAppTracking").AddComponent<MobileAppTracking>();

			Node(m, "EnvironmentMusic").AddComponent<EnvironmentMusic>().playList =
				new[] { new AudioClip("Music_Theme", 95f), new AudioClip("Music_Street", 120f) };

			SoundComponent ambient = Node(m, "SoundComponent").AddComponent<SoundComponent>();
			// Plays ambient sound after random delays of 5 to 15 seconds at half volume, choosing
			// between the two clips.
			ambient.typePlaying = TypeOfPlaying.Delay;
			ambient.sound = new AudioClip("Ambient_Street", 3f);
			ambient.soundsForRandomPlay = new[] { ambient.sound, new AudioClip("Ambient_Birds", 2f) };
			ambient.minDelay = 5f;
			ambient.maxDelay = 15f;
			ambient.volume = 0.5f;

			RequestChars chars = Node(m, "RequestChars").AddComponent<RequestChars>();
			chars.font = new Font("GameFont");
			// Player's `show` probes this font and bold style for the sizes it has glyphs ready
			// at.
			chars.style = FontStyle.Bold;
		}

		GameObject Prefab(string name)
		{
			// Finds only direct children of the Prefabs holder.
			return Prefabs.transform.Find(name).gameObject;
		}

		void MakeViews(Transform root, Camera uiCamera)
		{
			GameObject main = Node(root, "MainView");
			Main = main.AddComponent<MainViewManager>();

			// The menu.
			GameObject menu = Off(Node(main.transform, "Menu"));
			// The menu panel is at depth 1, below the game's panel at 2.
			menu.AddComponent<UIPanel>().depth = 1;
			menu.AddComponent<TweenAlpha>().enabled = false;
			Menu = menu.AddComponent<MenuViewManager>();
			Transform mt = menu.transform;
			Menu.background = Sprite(mt, "Background", null, 0, 0, 0, 720, 1280).gameObject;
			Menu.titleLabel = Label(mt, "Title", 0, 560, 5);
			Menu.coinsLabel = Label(mt, "Coins", 250, 560, 5);
			Menu.backButton = Button(mt, "Back", "constBack", -280, 560, 5, Call(Menu, "OnBackEvent"));
			Menu.trasherTexture = Widget<UITexture>(Node(mt, "Trasher", 0, 300), 2, 300, 300).gameObject;
			Menu.notEnoughCoinsPopup = Prefab("NotEnoughCoins");

			GameObject toggles = Node(mt, "Toggles", 0, -560);
			toggles.AddComponent<ToggleDeActivate>();
			// The three arrays are parallel by index; for example, i = 3 gives ShopButton,
			// OnShopViewEvent and lbShop.
			string[] names = { "OptionsButton", "AchievementsButton", "LeaderboardsButton", "ShopButton", "UpgradeButton" };
			string[] handlers = { "OnOptionsViewEvent", "OnAchievementsViewEvent", "OnLeaderBoardsViewEvent", "OnShopViewEvent", "OnUpgradeViewEvent" };
			string[] keys = { "lbOptions", "lbAchievements", "lbLeaderboards", "lbShop", "lbUpgrade" };
			UIToggle[] menuToggles = new UIToggle[5];
			for (int i = 0; i < 5; i++)
			{
				// x = -288 + 144·i gives -288, -144, 0, 144 and 288: five 144-pixel cells filling
				// the 720 width, the same spacing as the columns and bins.
				menuToggles[i] = Toggle(toggles.transform, names[i], keys[i], -288 + 144 * i, 0, 6, true);
				// Each toggle also gets a UIButton whose click calls the matching Menu handler.
				menuToggles[i].gameObject.AddComponent<UIButton>().onClick.Add(Call(Menu, handlers[i]));
			}
			// Indexes 3 and 4 are the Shop and Upgrade toggles.
			Main.shopButton = menuToggles[3];
			Main.upgradeButton = menuToggles[4];

			// The start view shows coins and the figure but no title.
			StartView start = View<StartView>(mt, "StartView", "", false, true, true);
			Transform st = start.transform;
			Label(st, "BestCaption", 0, 120, 3, "lbBest");
			start.bestScore = Label(st, "BestScore", 0, 60, 3);
			Button(st, "Play", "constPlay", 0, -100, 3, Call(Main, "OnGameViewEvent"));
			Button(st, "Settings", "lbSettings", 0, -220, 3, Call(Menu, "OnSettingsViewEvent"));
			Menu.startView = start.gameObject;
			// The start view is also the menu's default view.
			Menu.defaultView = start.gameObject;

			OptionsView options = View<OptionsView>(mt, "OptionsView", "lbOptions", true, true, false);
			Transform ot = options.transform;
			options.musicButton = Toggle(ot, "MusicOff", "lbMusicOff", 0, 200, 3, false);
			// The handler receives the toggle's value through CallWithValue; the option toggles
			// start off.
			options.musicButton.onChange.Add(CallWithValue(options, "OnChangePlayMusicEvent", options.musicButton));
			options.soundButton = Toggle(ot, "SoundOff", "lbSoundOff", 0, 80, 3, false);
			options.soundButton.onChange.Add(CallWithValue(options, "OnChangePlaySoundEvent", options.soundButton));
			options.notificationButton = Toggle(ot, "Notifications", "lbNotifications", 0, -40, 3, false);
			Menu.optionsView = options.gameObject;

			AchievementsView achievements = View<AchievementsView>(mt, "AchievementsView", "lbAchievements", true, true, false);
			Button(achievements.transform, "ShowAchievements", "lbShowAchievements", 0, 0, 3, Call(Menu, "OnShowAnchivements"));
			Menu.achievementsView = achievements.gameObject;

			LeaderboardsView boards = View<LeaderboardsView>(mt, "LeaderboardsView", "lbLeaderboards", true, true, false);
			Button(boards.transform, "ShowLeaderboard", "lbShowLeaderboard", 0, 0, 3, Call(Menu, "OnShowLeaderBord"));
			Menu.leaderBoardsView = boards.gameObject;

			ShopView shopView = View<ShopView>(mt, "ShopView", "lbShop", true, true, false);
			Transform sv = shopView.transform;
			GameObject scroll = Node(sv, "Scroll", 0, 100);
			scroll.AddComponent<UIPanel>().depth = 2;
			shopView.scrollView = scroll.AddComponent<UIScrollView>();
			shopView.scrollView.movement = UIScrollView.Movement.Vertical;
			// ShopList is a table inside the scroll panel, and Table is a second table nested in
			// it.
			shopView.shopList = Node(scroll.transform, "ShopList").AddComponent<UITable>();
			shopView.table = Node(shopView.shopList.transform, "Table").AddComponent<UITable>();
			shopView.storeItem = Prefab("StoreItem");
			// The Restore button calls RestorePurchase on the ShopManager that MakeManagers made.
			Button(sv, "Restore", "lbRestore", -150, -420, 3, Call(ShopManager_(), "RestorePurchase"));
			GameObject watch = Node(sv, "WatchAd", 0, -300);
			WatchAd watchAd = watch.AddComponent<WatchAd>();
			watchAd.description = Label(watch.transform, "Description", 0, 50, 3);
			// The watch-ad block's trigger is rewarded and does not show on start.
			watchAd.trigger = RewardedTrigger(watch.transform);
			Button(watch.transform, "Watch", "lbWatch", 150, -120, 3, Call(watchAd, "ShowRevardebleAd"));
			Menu.shopView = shopView.gameObject;

			UpgradeView upgrade = View<UpgradeView>(mt, "UpgradeView", "lbUpgrade", true, true, false);
			GameObject upScroll = Node(upgrade.transform, "Scroll", 0, 100);
			UIPanel upPanel = upScroll.AddComponent<UIPanel>();
			upPanel.depth = 2;
			// The list is clipped to the view's area, from below the back button down to the menu bar.
			upPanel.clipping = UIDrawCall.Clipping.SoftClip;
			// A centre y of -100 and height of 1040 span -620 to 420 in the panel, which sits at y
			// 100, so -520 to 520 in the view. That is exactly between the back button (520 to
			// 600) and the menu bar (-600 to -520).
			upPanel.baseClipRegion = new Vector4(0, -100, 720, 1040);
			upgrade.scrollView = upScroll.AddComponent<UIScrollView>();
			upgrade.scrollView.movement = UIScrollView.Movement.Vertical;
			upgrade.table = Node(upScroll.transform, "Table").AddComponent<UITable>();
			upgrade.upgradeItem = Prefab("UpgradeItem");
			upgrade.unlockedItemPopup = Prefab("UnlockItemPopup");
			upgrade.notEnouthCoinsPopup = Prefab("NotEnoughCoins");
			AnaliticsEventTrigger upgradeEvent = upgrade.gameObject.AddComponent<AnaliticsEventTrigger>();
			// Sends UPGRADE_MADE with the listed parameters.
			upgradeEvent.eventName = "UPGRADE_MADE";
			upgradeEvent.parameters = new List<AnaliticsParameters> { AnaliticsParameters.UpgradeName, AnaliticsParameters.UpgradePreviouslyMade,
				AnaliticsParameters.UpgradesMade, AnaliticsParameters.UserCurrentCoins, AnaliticsParameters.UserTotalCoinsEarned,
				AnaliticsParameters.CoinsSpentOnUpgrade, AnaliticsParameters.GamesPlayed, AnaliticsParameters.TotalGameTimeMin };
			Menu.upgradeView = upgrade.gameObject;

			SettingsView settings = View<SettingsView>(mt, "SettingsView", "lbSettings", true, true, false);
			Transform set = settings.transform;
			Button(set, "Language", "lbLanguage", 0, 200, 3, Call(Managers<SetLocalization>(), "ChoseNextLanguage"));
			Button(set, "Info", "lbInfo", 0, 80, 3, Call(Menu, "OnInfoViewEvent"));
			// AddChild makes a copy of the checkbox prefab under the settings view; the copy is
			// then renamed and placed.
			GameObject check = NGUITools.AddChild(set.gameObject, Prefab("ToggleCheckbox"));
			check.name = "Vibration";
			check.transform.localPosition = new Vector3(0, -40, 0);
			check.GetComponent<ToggleCheckbox>().eventReceiver = check.AddComponent<CheckboxReceiver>().gameObject;
			Label(check.transform, "Label", 0, 60, 4, "lbVibration");
			Menu.settingsView = settings.gameObject;

			InfoView info = View<InfoView>(mt, "InfoView", "lbInfo", true, false, false);
			Transform it = info.transform;
			UIPanel infoPanel = info.GetComponent<UIPanel>();
			// The info view clips to 720 x 1000 around its centre and scrolls vertically on the
			// same object. The collider of the same size makes that whole area take touches.
			// Centring and the credits table start disabled, and the table puts 25 pixels between
			// entries.
			infoPanel.baseClipRegion = new Vector4(0, 0, 720, 1000);
			UIScrollView infoScroll = info.gameObject.AddComponent<UIScrollView>();
			infoScroll.movement = UIScrollView.Movement.Vertical;
			info.gameObject.AddComponent<UICenterOnChild>().enabled = false;
			Box(info.gameObject, 720, 1000);
			Label(it, "Caption", 0, 450, 3, "lbCredits");
			GameObject list = Node(it, "List", 0, 350);
			UITable credits = list.AddComponent<UITable>();
			credits.padding = new Vector2(0, 25);
			credits.enabled = false;
			info.listDevelopers = list;
			info.prefabDeveloper = Prefab("Developer");
			Menu.infoView = info.gameObject;

			// The game.
			GameObject game = Off(Node(main.transform, "Game"));
			// The game panel is at depth 2, above the menu's 1.
			game.AddComponent<UIPanel>().depth = 2;
			game.AddComponent<TweenAlpha>().enabled = false;
			Game = game.AddComponent<GameViewManager>();
			MakeBoard(game.transform, uiCamera);
			MakeGameOver(game.transform);
			// Set only after MakeBoard, because that is where Game.gameView is assigned.
			Game.defaultView = Game.gameView;

			Main.menuView = menu;
			Main.gameView = game;
			Main.defaultView = menu;
			// Two inactive strips, each 120 wide and full height, at x -300 and 300.
			Main.textureX_1 = Widget<UITexture>(Off(Node(main.transform, "TextureX1", -300, 0)), 0, 120, 1280);
			Main.textureX_2 = Widget<UITexture>(Off(Node(main.transform, "TextureX2", 300, 0)), 0, 120, 1280);
		}

		/// <summary>
		/// includeInactive is true because Root is still inactive while the scene is built; without
		/// it nothing under Managers would be found.
		/// </summary>
		T Managers<T>() where T : Component
		{
			return Root.transform.Find("Managers").GetComponentInChildren<T>(true);
		}

		ShopManager ShopManager_()
		{
			return Managers<ShopManager>();
		}

		static AdvertisementTrigger RewardedTrigger(Transform parent)
		{
			// A rewarded ad trigger that does not show on start.
			AdvertisementTrigger t = Node(parent, "AdTrigger").AddComponent<AdvertisementTrigger>();
			t.showOnStart = false;
			t.rewardable = true;
			return t;
		}

		void MakeBoard(Transform game, Camera uiCamera)
		{
			// The board view starts inactive, like every view.
			GameObject view = Off(Node(game, "GameView"));
			view.AddComponent<UIPanel>().depth = 2;
			view.AddComponent<TweenAlpha>().enabled = false;
			Board = view.AddComponent<GameView>();
			Game.gameView = view;
			Transform v = view.transform;

			// The round's controller and its HUD.
			Controller = Node(v, "GameController").AddComponent<GameController>();
			// The HUD's captions sit at y 620 and its values at y 580, just under the top edge at
			// 640.
			Label(v, "ScoreCaption", -250, 620, 10, "lbScore");
			Controller.labelScore = Label(v, "Score", -250, 580, 10);
			Label(v, "LivesCaption", -60, 620, 10, "lbLife");
			Controller.labelLives = Label(v, "Lives", -60, 580, 10);
			Controller.labelCoins = Label(v, "Coins", 140, 580, 10);
			Controller.spriteCoins = Sprite(v, "CoinIcon", "iconCoin", 220, 580, 10, 60, 60).transform;
			// The "+N" label floats up to (70, 1175) from the bottom left corner of the screen.
			Transform corner = Node(v, "BottomLeft", -360, -640).transform;
			// BottomLeft sits at (-360, -640), the bottom-left corner of the 720 x 1280 screen;
			// the "+N" label starts inactive there.
			Controller.addedScore = Widget<UILabel>(Off(Node(corner, "AddedScore")), 12, 200, 60);
			// A full-screen sprite at depth 20, kept invisible at alpha 0; Player's `show` reports
			// it as the red alert once alpha rises.
			Controller.trashFail = Sprite(v, "TrashFail", null, 0, 0, 20, 720, 1280);
			Controller.trashFail.alpha = 0;
			GameObject block = Node(v, "GameOverBlock");
			Widget<UIWidget>(block, 90, 720, 1280);
			Controller.boxColliderGameOver = Box(block, 720, 1280);
			// The full-screen block at depth 90 starts with its collider off, so touches reach the
			// board.
			Controller.boxColliderGameOver.enabled = false;
			Controller.FX_heap = Prefab("FX_Heap");
			Controller.FX_Toxic = Prefab("FX_Toxic");
			Controller.save_MePopup = Prefab("SaveMePopup");

			// Five columns of two parts with eleven slots each; each part is 11 x 256 units high, the
			// column is scaled by half, so a part covers 1408 pixels from the top of the screen down.
			for (int c = 0; c < 5; c++)
			{
				// Each column is centred on the top edge of the screen (y 640), above its bin
				// slot.
				GameObject col = Node(v, "Column" + (c + 1), -288 + 144 * c, 640);
				col.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				ColumnController cc = col.AddComponent<ColumnController>();
				cc.numberOfCollumn = c + 1;
				cc.FirstPart = Part(col.transform, "Part1");
				cc.SecondPart = Part(col.transform, "Part2");
				Columns[c] = cc;
			}

			// The bins, one under each column, dragged sideways only.
			GameObject row = Node(v, "BinRow", 0, -576);
			// Bins are 128 tall at y -576, so they fill the strip from -640 to -512 at the bottom
			// of the screen.
			Board.binRows = row;
			Board.slotsTransforms = BinSlots;
			// The combo display is made before the bins, because MakeBin hands it to each bin.
			combo = MakeCombo(v);
			for (int c = 0; c < 5; c++)
			{
				GameObject slot = Node(row.transform, "BinSlot" + (c + 1), -288 + 144 * c, 0);
				slot.AddComponent<UIDragDropContainer>();
				Widget<UIWidget>(slot, 2, 144, 128);
				// Each slot's widget and collider are 144 x 128, one full cell, so a bin can be
				// dropped anywhere in it.
				Box(slot, 144, 128);
				BinSlots[c] = slot.transform;
				MakeBin(slot.transform, BinTypes[c]);
			}

			// In the HUD row, clear of the trash the player grabs at the top of the fifth column.
			Button(v, "Pause", "lbPause", 290, 600, 10, Call(Board, "OnPauseEvent"));
			// Pause opens a copy of the PausePopup prefab.
			Board.pausePopup = Prefab("PausePopup");

			// The board's own camera, kept on the board's corners.
			GameObject boardCam = Node(v, "BoardCamera");
			boardCam.AddComponent<Camera>().orthographic = true;
			UIViewport viewport = boardCam.AddComponent<UIViewport>();
			viewport.sourceCamera = uiCamera;
			viewport.topLeft = Node(v, "BoardTopLeft", -360, 640).transform;
			// The viewport corners (-360, 640) and (360, -512) cover the full width, from the top
			// of the screen down to the top of the bin row. Player's `show` prints the camera rect
			// this yields.
			viewport.bottomRight = Node(v, "BoardBottomRight", 360, -512).transform;
		}

		static GameObject Part(Transform column, string name)
		{
			GameObject part = Node(column, name);
			// The part's position tween starts disabled.
			part.AddComponent<TweenPosition>().enabled = false;
			// Top to bottom, as a vertical grid lists them: the last piece a part is filled with is its
			// lowest, the first to come on screen (the learn-to-play target).
			for (int i = 0; i < 11; i++)
			{
				// y = 128 + 256·(10−i) puts Slot1 at 2688 and Slot11 at 128. With 256-pixel slots,
				// Slot11's bottom edge lies at the part's origin and Slot1's top at 2816, which is
				// 11 × 256.
				GameObject slot = Node(part.transform, "Slot" + (i + 1), 0, 128 + 256 * (10 - i));
				SlotController sc = slot.AddComponent<SlotController>();
				Box(slot, 256, 256);
				slot.AddComponent<UIDragDropContainer>();
				Widget<UIWidget>(slot, 1, 256, 256);
				// Releasing a touch on a slot calls OnRealeaseSlideDownEvent on its
				// SlotController.
				slot.AddComponent<UIEventTrigger>().onRelease.Add(Call(sc, "OnRealeaseSlideDownEvent"));
			}
			return part;
		}

		ComboStaff MakeCombo(Transform v)
		{
			// The combo display starts inactive. Its labels at depth 30 draw above the red-alert
			// sprite at 20, and its circle at 29 sits just behind them.
			GameObject go = Off(Node(v, "ComboStaff", 0, 200));
			ComboStaff c = go.AddComponent<ComboStaff>();
			c.comboName = Label(go.transform, "ComboName", 0, 40, 30);
			c.comboScore = Label(go.transform, "ComboScore", 0, -40, 30);
			c.circleCombo = Widget<UITexture>(Node(go.transform, "Circle"), 29, 300, 300);
			return c;
		}

		void MakeBin(Transform slot, TrashType type)
		{
			GameObject go = Node(slot, "Bin");
			Widget<UIWidget>(go, 4, 128, 128);
			Bin bin = go.AddComponent<Bin>();
			bin.trashType = type;
			// MoveOnlyX keeps a dragged bin in its row.
			go.AddComponent<DragDropItem>().MoveOnlyX = true;
			Box(go, 128, 128);
			// Tapping a bin calls OnBinCleanEvent.
			go.AddComponent<UIEventTrigger>().onClick.Add(Call(bin, "OnBinCleanEvent"));
			Transform t = go.transform;
			// Sprite names are built from the type; for Food they are "BinFood_1_Back" and
			// "food_bin_01".
			Sprite(t, "Back", "Bin" + type + "_1_Back", 0, 0, 4, 128, 128);
			bin.coverSprite = Sprite(t, "Cover", type.ToString().ToLower() + "_bin_01", 0, 30, 5, 128, 60);
			bin.labelCapacity = Label(t, "Capacity", 0, -40, 6);
			// The trace starts off; Player's `show` marks a bin FULL while it is active.
			bin.trace = Off(Sprite(t, "Trace", null, 0, 0, 3, 140, 140).gameObject);
			bin.traceLigth = Off(Sprite(t, "TraceLight", null, 0, 0, 3, 160, 160).gameObject);
			bin.comboStaff = combo;
		}

		void MakeGameOver(Transform game)
		{
			// The game-over view shows neither title nor coins.
			GameOverView over = View<GameOverView>(game, "GameOverView", "", false, false, false);
			Transform o = over.transform;
			AdvertisementTrigger ad = over.gameObject.AddComponent<AdvertisementTrigger>();
			// The ad trigger here shows when the view starts, and the rate-us activator waits one
			// second.
			ad.showOnStart = true;
			over.gameObject.AddComponent<RateUsAlertActivator>().delay = 1f;
			Label(o, "Title", 0, 520, 3, "lbGameOver");
			Label(o, "ScoreCaption", -150, 400, 3, "lbScore");
			over.score = Label(o, "Score", 150, 400, 3);
			GameObject best = Node(o, "BestGroup", 0, 0);
			Widget<UIWidget>(best, 3, 400, 80);
			Label(best.transform, "BestCaption", -150, 300, 3, "lbBest");
			over.bestScore = Label(best.transform, "BestScore", 150, 300, 3);
			Label(o, "CoinsCaption", -150, 200, 3, "lbCoins");
			over.coins = Label(o, "Coins", 150, 200, 3);
			Label(o, "BalanceCaption", -150, 120, 3, "lbBalance");
			over.oldCoins = Label(o, "Balance", 150, 120, 3);
			// The new-record group starts inactive, holding an empty Rays node and its text.
			over.newRecord = Off(Node(o, "NewRecord", 0, 40));
			Node(over.newRecord.transform, "Rays");
			Label(over.newRecord.transform, "Text", 0, 0, 4, "lbNewRecord");
			over.rayPrefab = Prefab("Ray");
			over.trasherGuy = Widget<UITexture>(Node(o, "TrasherGuy", 250, -100), 3, 200, 300).gameObject;
			// Replay, Menu, Shop and Upgrade call the game view manager's handlers.
			Button(o, "Replay", "lbReplay", -150, -300, 3, Call(Game, "OnGameViewEvent"));
			Button(o, "Menu", "lbMenu", 150, -300, 3, Call(Game, "OnMenuViewEvent"));
			Button(o, "Shop", "lbShop", -150, -420, 3, Call(Game, "OnShopViewEvent"));
			GameObject up = Button(o, "Upgrade", "lbUpgrade", 150, -420, 3, Call(Game, "OnUpgradeViewEvent"));
			// The upgrade button scales itself when pressed and carries a badge label and an
			// upgrade popup template.
			up.AddComponent<UIButtonScale>().tweenTarget = up.transform;
			AvailableUpgrade badge = up.AddComponent<AvailableUpgrade>();
			badge.possibleItem = Label(up.transform, "Badge", 90, 40, 5);
			badge.upgradePopup = Prefab("UpgradePopup");
			badge.onAnimation = true;
			Game.gameOverView = over.gameObject;
		}

		// ---------- prefabs ----------

		void MakePrefabs()
		{
			Transform p = Prefabs.transform;

			// The trash piece of the pool: a widget root, its icon as first child.
			GameObject item = Node(p, "TrashItem");
			// The pooled trash piece: a 200 x 200 widget with a collider, drag handling and a
			// click calling OnClickEvent.
			Widget<UIWidget>(item, 3, 200, 200);
			TrashItem trash = item.AddComponent<TrashItem>();
			item.AddComponent<DragDropItem>();
			Box(item, 200, 200);
			item.AddComponent<UIEventTrigger>().onClick.Add(Call(trash, "OnClickEvent"));
			// The piece's first child is its icon sprite.
			trash.spriteObject = Sprite(item.transform, "Icon", null, 0, 0, 3, 200, 200);

			foreach (string fx in new[] { "FX_Heap", "FX_Toxic" })
			{
				GameObject go = Node(p, fx);
				go.AddComponent<SetRenderQueue>();
				go.AddComponent<Particles>();
			}
			Sprite(p, "Ray", "ray", 0, 0, 2, 40, 400);

			// Confirm popup and the save-me popup built on it.
			MakeConfirm(PopupRoot("ConfirmPopup", 20).AddComponent<ConfirmPopup>(), null);
			// Confirm has no title key. Save-me reuses the same confirm layout with the lbSaveMe
			// title, and adds a timer label over its fill sprite (depth 22 over 21).
			GameObject saveGo = PopupRoot("SaveMePopup", 20);
			SaveMePopup save = saveGo.AddComponent<SaveMePopup>();
			MakeConfirm(save, "lbSaveMe");
			save.timerType = TimerType.AnalogShort;
			save.timer = Label(saveGo.transform, "Timer", 0, 60, 22);
			save.timerSprite = Sprite(saveGo.transform, "TimerFill", "timer_fill", 0, 60, 21, 160, 160);

			GameObject msg = PopupRoot("InfoPopup", 20);
			InfoPopup infoPopup = msg.AddComponent<InfoPopup>();
			// The icon and coins count start inactive.
			infoPopup.iconInfo = Off(Sprite(msg.transform, "Icon", null, 0, 40, 21).gameObject).GetComponent<UISprite>();
			infoPopup.descriptionInfo = Label(msg.transform, "Description", 0, -100, 21);
			infoPopup.coinsLabel = Off(Label(msg.transform, "CoinsCount", 0, -20, 21).gameObject).GetComponent<UILabel>();
			// Ok closes through the PopupStack on the root.
			Button(msg.transform, "Ok", "constOk", 0, -300, 21, Call(popups, "ClosePopup"));

			// The blocker's depth of 30 puts it over every other popup.
			PopupRoot("BlockerPopup", 30).AddComponent<BlockerPopup>();
			popups.confirmPopup = Prefab("ConfirmPopup");
			// The message popup is the InfoPopup template built just above, the same object that
			// Prefab("InfoPopup") returns.
			popups.messagePopup = msg;
			popups.blockerPopup = Prefab("BlockerPopup");

			// MakePause runs after ConfirmPopup exists, because the pause popup looks it up.
			MakePause();
			MakeTutorial();
			MakeUnlock();

			GameObject upGo = PopupRoot("UpgradePopup", 15);
			UpgradePopup upPopup = upGo.AddComponent<UpgradePopup>();
			upPopup.heand = Sprite(upGo.transform, "Hand", "hand", 0, 0, 30, 80, 80).transform;
			Label(upGo.transform, "Text", 0, 300, 21, "lbUpgradeAvailable");
			Button(upGo.transform, "Close", "constClose", 0, -500, 21, Call(upPopup, "ClosePopup"));

			GameObject nec = PopupRoot("NotEnoughCoins", 15);
			NotEnoughCoins notEnough = nec.AddComponent<NotEnoughCoins>();
			notEnough.trigger = RewardedTrigger(nec.transform);
			Label(nec.transform, "Text", 0, 200, 21, "lbNotEnoughCoins");
			Button(nec.transform, "FreeCoins", "lbFreeCoins", 0, 40, 21, Call(notEnough, "OnFreeCoinsClick"));
			Button(nec.transform, "VisitShop", "lbVisitShop", 0, -80, 21, Call(notEnough, "OnVisitShopClick"));
			Button(nec.transform, "Close", "constClose", 0, -200, 21, Call(notEnough, "ClosePopup"));

			// Rows of the shop and of the upgrades, the credits entry and a checkbox.
			GameObject si = Node(p, "StoreItem");
			Widget<UISprite>(si, 3, 600, 120);
			Box(si, 600, 120);
			si.AddComponent<UIButton>();
			StoreItem storeItem = si.AddComponent<StoreItem>();
			storeItem.icon = Sprite(si.transform, "Icon", null, -240, 0, 4, 100, 100);
			// StoreItem's own `name` field holds the label; Player's `show` reads its text.
			storeItem.name = Label(si.transform, "Name", -60, 0, 4);
			storeItem.bonus = Node(si.transform, "Bonus", 120, 30);
			Label(storeItem.bonus.transform, "Text", 0, 0, 4);
			storeItem.price = Label(si.transform, "Price", 220, 0, 4);

			GameObject ui = Node(p, "UpgradeItem");
			Widget<UISprite>(ui, 3, 640, 160);
			Box(ui, 640, 160);
			ui.AddComponent<UIButton>();
			// UIDragScrollView passes drags that start on a row to the upgrade list's scroll view.
			ui.AddComponent<UIDragScrollView>();
			UpgradeItem upItem = ui.AddComponent<UpgradeItem>();
			upItem.icon = Sprite(ui.transform, "Icon", null, -260, 0, 4, 100, 100);
			upItem.name = Label(ui.transform, "Name", -60, 50, 4);
			upItem.descriptionFirst = Label(ui.transform, "Next", -60, 0, 4);
			upItem.description = Label(ui.transform, "Description", -60, -50, 4);
			upItem.price = Node(ui.transform, "Price", 240, 0);
			Label(upItem.price.transform, "Text", 0, 0, 4);
			// The max-level label starts inactive.
			upItem.allBought = Off(Label(ui.transform, "MaxLevel", 240, 0, 4, "lblMaxLevelReached").gameObject);
			upItem.boughtList = new UISprite[6];
			upItem.canBuyList = new GameObject[6];
			for (int i = 0; i < 6; i++)
			{
				// Off until a chain of that many levels turns them on: the chains are 4 to 6 long.
				upItem.boughtList[i] = Off(Sprite(ui.transform, "Bought" + (i + 1), "level_bought", -160 + 40 * i, -60, 4, 30, 30).gameObject).GetComponent<UISprite>();
				// Six level marks of each kind at x -160, -120 … 40.
				upItem.canBuyList[i] = Off(Sprite(ui.transform, "CanBuy" + (i + 1), null, -160 + 40 * i, -60, 4, 30, 30).gameObject);
			}

			GameObject dev = Node(p, "Developer");
			Credits credits = dev.AddComponent<Credits>();
			credits.empoloymentLabel = Label(dev.transform, "Employment", 0, 40, 4);
			credits.nameNameLabel = Label(dev.transform, "Name", -80, 0, 4);
			credits.nameLastNameLabel = Label(dev.transform, "LastName", 80, 0, 4);

			// The check and uncheck sprites share one spot; Player's `show` tells the state by
			// which one is visible.
			GameObject cb = Node(p, "ToggleCheckbox");
			Widget<UIWidget>(cb, 3, 80, 80);
			Box(cb, 80, 80);
			ToggleCheckbox checkbox = cb.AddComponent<ToggleCheckbox>();
			checkbox.checkSprite = Sprite(cb.transform, "Check", "checkbox_on", 0, 0, 4, 80, 80);
			checkbox.uncheckSprite = Sprite(cb.transform, "Uncheck", "checkbox_off", 0, 0, 4, 80, 80);
			checkbox.checkAnimation = cb.AddComponent<Animation>();
		}

		static void MakeConfirm(ConfirmPopup c, string titleKey)
		{
			Transform t = c.transform;
			c.lblTitle = Label(t, "Title", 0, 250, 21, titleKey);
			c.lblText = Label(t, "Text", 0, 150, 21);
			// Yes sits on the right at +150 and No on the left at -150. Each gets its own icon and
			// text, stored on the popup.
			GameObject yes = Button(t, "Yes", null, 150, -250, 21, Call(c, "SM_OnYes"));
			c.buttonYesIcon = Sprite(yes.transform, "Icon", "icon_yes", 0, 0, 22, 60, 60).gameObject;
			c.buttonYesText = Label(yes.transform, "Text", 0, 0, 22).gameObject;
			GameObject no = Button(t, "No", null, -150, -250, 21, Call(c, "SM_OnCancel"));
			c.buttonCancelIcon = Sprite(no.transform, "Icon", "icon_no", 0, 0, 22, 60, 60).gameObject;
			c.buttonCancelText = Label(no.transform, "Text", 0, 0, 22).gameObject;
		}

		void MakePause()
		{
			// The pause popup has the lowest popup depth, 10.
			GameObject go = PopupRoot("PausePopup", 10);
			PausePopup pause = go.AddComponent<PausePopup>();
			Transform t = go.transform;
			Label(t, "Title", 0, 450, 11, "lbPause");
			Label(t, "BestCaption", -100, 350, 11, "lbBest");
			pause.bestScore = Label(t, "BestScore", 100, 350, 11);
			pause.musicButton = Toggle(t, "MusicOff", "lbMusicOff", 0, 220, 11, false);
			pause.musicButton.onChange.Add(CallWithValue(pause, "OnChangePlayMusicEvent", pause.musicButton));
			pause.soundButton = Toggle(t, "SoundOff", "lbSoundOff", 0, 120, 11, false);
			pause.soundButton.onChange.Add(CallWithValue(pause, "OnChangePlaySoundEvent", pause.soundButton));
			pause.confirmPopup = Prefab("ConfirmPopup");
			Button(t, "Continue", "lbContinue", 0, -20, 11, Call(pause, "OnContinionEvent"));
			Button(t, "Replay", "lbReplay", 0, -140, 11, Call(pause, "OnReplayEvent"));
			Button(t, "Menu", "lbMenu", 0, -260, 11, Call(pause, "OnBackMenuEvent"));
			// ResetTutorial opens a confirmation through OnConfirmPopupEvent.
			Button(t, "ResetTutorial", "lbResetTutorial", 0, -380, 11, Call(pause, "OnConfirmPopupEvent"));
		}

		void MakeTutorial()
		{
			GameObject go = PopupRoot("TutorialPopup", 12);
			TutorialPopup tp = go.AddComponent<TutorialPopup>();
			Transform t = go.transform;
			// The pointing hand starts inactive.
			tp.heand = Off(Sprite(t, "Hand", "hand", 0, 0, 30, 80, 80).gameObject).transform;
			tp.binFront = Sprite(t, "BinFront", null, 0, 400, 1, 100, 100);
			tp.binCover = Sprite(t, "BinCover", null, 0, 400, 2, 100, 100);
			tp.crocked = Label(t, "Crocked", 0, 500, 2);
			tp.typeItem = Label(t, "TypeItem", 0, 450, 2);
			tp.iconTypeItem = Sprite(t, "IconTypeItem", null, -100, 450, 2, 50, 50);
			tp.scoreItem = Label(t, "ScoreItem", -100, 400, 2);
			tp.coinsItem = Label(t, "CoinsItem", 100, 400, 2);
		}

		void MakeUnlock()
		{
			GameObject go = PopupRoot("UnlockItemPopup", 15);
			UnlockItemPopup u = go.AddComponent<UnlockItemPopup>();
			Transform t = go.transform;
			u.titleDescription = Label(t, "Title", 0, 450, 21);
			u.itemIcon = Sprite(t, "ItemIcon", null, 0, 250, 21, 200, 200);
			u.typeDescr = Label(t, "TypeCaption", -150, 80, 21);
			u.typeItem = Label(t, "Type", 100, 80, 21);
			u.typeItemIcon = Sprite(t, "TypeIcon", null, 250, 80, 21, 60, 60);
			u.scoreItemDescr = Label(t, "ScoreCaption", -150, 0, 21);
			u.scoreItem = Label(t, "Score", 100, 0, 21);
			u.scoreIcon = Sprite(t, "ScoreIcon", null, 250, 0, 21, 60, 60);
			u.coinsDescr = Label(t, "CoinsCaption", -150, -80, 21);
			u.coinsItem = Label(t, "Coins", 100, -80, 21);
			// The capacity parts start inactive. The capacity background is a child of the
			// capacity label, so it shows and hides with it.
			u.plusCapacityLabel = Off(Label(t, "PlusCapacity", 200, 250, 22).gameObject).GetComponent<UILabel>();
			u.typeOfBin = Off(Sprite(t, "BinType", null, -200, 250, 22, 60, 60).gameObject).GetComponent<UISprite>();
			u.capacityBin = Off(Label(t, "Capacity", 0, 160, 22).gameObject).GetComponent<UILabel>();
			u.capacityBackround = Sprite(u.capacityBin.transform, "Background", null, 0, 0, 21, 120, 50);
			Button(t, "Ok", "constOk", 0, -300, 21, Call(u, "ClosePopup"));
		}
	}

	// An effect's particles: they play for a moment, then the effect removes itself (autodestruct), so
	// the slot it was played in is free again.
	public class Particles : MonoBehaviour
	{
		/// <summary>
		/// Seconds before the effect object is destroyed.
		/// </summary>
		public float duration = 1f;

		void Start()
		{
			// The whole effect object is destroyed after the duration, counted from its first
			// frame as an active object.
			Destroy(gameObject, duration);
		}
	}
}
