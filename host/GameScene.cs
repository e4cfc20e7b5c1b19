using Com.LuisPedroFonseca.ProCamera2D;
using Spine.Unity;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // The Game scene (NewGameScene): the camera, GameManager, the in-game root (tag "Ingame": the
        // player, drop areas, the in-game HUD) and the home root (tag "UI": Menu and its panels).
        static void BuildGame()
        {
            var cam = MakeCamera("Main Camera");
            cam.orthographic = true;
            cam.orthographicSize = 9.6f;
            cam.gameObject.AddComponent<ProCamera2D>();
            cam.gameObject.AddComponent<ProCamera2DShake>();
            cam.gameObject.AddComponent<CameraFilterPack_Color_BrightContrastSaturation>();
            cam.gameObject.AddComponent<ProCamera2DTransitionsFX>();

            // A root of its own, so it gets the pause and quit messages on the home screen and in play.
            new GameObject("PushLocalNotification").AddComponent<PushLocalNotification>();

            // A root of its own (it starts the level's loading while the in-game root is still hidden),
            // ahead of the UI root whose Menu reads it on Awake.
            var gm = SceneBuild.Make<GameManager>("GameManager");
            var ingame = new GameObject("Ingame");
            ingame.tag = "Ingame";
            var ui = new GameObject("UI");
            ui.tag = "UI";
            ui.AddComponent<RectTransform>();
            ui.AddComponent<Canvas>();

            gm.MainCamera = cam;
            gm.SettingData = SceneBuild.Asset<GameSettingData>();
            gm._groundMask = LayerMask.GetMask("Ground");
            gm._characterMask = LayerMask.GetMask("Character");
            // What hurts the hero: enemy and boss bodies, and enemy bullets.
            gm._enemyDamageMask = LayerMask.GetMask("Enemy", "EnemyBullet");
            gm._xRange = 20f;
            gm._yRange = 12f;
            gm.CanvasBossPrefab = SceneBuild.Prefab<CanvasBossAppear>("CanvasBossAppear").gameObject;

            gm.playerController = MakePlayer(ingame.transform);
            gm.CanvasLoading = SceneBuild.Make<CanvasLoading>("CanvasLoading");

            SceneBuild.Make<GameStats>("GameStats", ingame.transform);
            SceneBuild.Make<TextDamageController>("TextDamageController", ingame.transform);
            SceneBuild.Make<SpecCharacterManager>("SpecCharacterManager", ingame.transform);
            // The hit effects and the level's drop pool (coins, materials, potions, candy).
            var effects = SceneBuild.Make<EffectManager>("EffectManager", ingame.transform);
            SceneBuild.Set(effects, "_enemyHitEffect", Prefabs.HitEffect());
            SceneBuild.Set(effects, "_enemyBloodEffect", Prefabs.HitBloodEffect());
            SceneBuild.Set(effects, "_appearEFPrefab", Engine.Prefab("AppearEffect"));
            Prefabs.SetDrops(SceneBuild.Make<DropItemSystem>("DropItemSystem", ingame.transform));

            var endGame = SceneBuild.Make<MenuEndGame>("MenuEndGame", ingame.transform);
            endGame.gameObject.AddComponent<Canvas>();
            endGame.IngamePanel.BossHPBar.defautWidth = 400f;
            gm.ButtonController = SceneBuild.Make<PlayerButtonController>("PlayerButtonController", endGame.transform);
            // The pause button's tap, wired in the scene's inspector.
            gm.ButtonController.ButtonPause.onClick.AddListener(gm.ButtonController.OnButtonPauseClicked);
            // Saved hidden, as the player, with no frame's background up: a level shows them.
            gm.ButtonController.gameObject.SetActive(false);
            ((UnityEngine.UI.Button)SceneBuild.Get(endGame, "background")).gameObject.SetActive(false);

            var menu = SceneBuild.Make<Menu>("Menu", ui.transform);
            menu.gameObject.AddComponent<Canvas>();
            BuildStoryMap(menu.MapSelection);
            // The weapon bag's craft view (with its stats and skins tabs), held under the bag.
            var craft = SceneBuild.Make<WeaponCraftContent>("WeaponCraftContent", menu.WeaponBagPanel.transform);
            // The bag's weapon list shows its centred weapon in this craft view and its tabs; its cards
            // are copies of the card prefab. The bare parts these fields were filled with make way.
            var weapons = menu.WeaponBagPanel.ScrollListInventory;
            var card = SceneBuild.Prefab<InventoryWeaponItem>("InventoryWeaponItem");
            card.gameObject.AddComponent<RectTransform>();
            card.gameObject.AddComponent<ButtonBase>();
            foreach (var (owner, field, value) in new (object, string, Object)[] { (weapons, "btnInventory", card.gameObject), (weapons, "weaponCraftContent", craft),
                (weapons, "weaponExtendContent", (Object)SceneBuild.Get(craft, "_weaponExtendContent")), (craft, "scrollListInventory", weapons) })
            {
                var bare = SceneBuild.Get(owner, field);
                Object.DestroyImmediate(bare as GameObject ?? ((Component)bare).gameObject);
                SceneBuild.Set(owner, field, value);
            }
            // The bags' left panels: five stars, each with the overlay that covers it past the level.
            foreach (var left in menu.GetComponentsInChildren<InventoryLeftPanelInfo>(true))
            {
                var stars = SceneBuild.Objects(left.transform, "Star", 5);
                foreach (var star in stars) SceneBuild.Objects(star.transform, "Off", 1);
                SceneBuild.Set(left, "listStar", new System.Collections.Generic.List<GameObject>(stars));
            }
            // Which bag each bag panel is.
            SceneBuild.Set(SceneBuild.Get(menu, "CharacterBagPanel"), "inventoryPageType", InventoryPageType.Hero);
            SceneBuild.Set(SceneBuild.Get(menu, "PetBagPanel"), "inventoryPageType", InventoryPageType.Pet);
            var chestItem = (ChestItem)SceneBuild.Get(menu.ShopPanel, "chestItemPrefab");
            SceneBuild.Set(chestItem, "bgFrame", SceneBuild.Sprites("chest_frame_", System.Enum.GetValues(typeof(SMChestType)).Length));
            // The shop's tab buttons and contents (chest, coin, gem), each content holding its tab's tiles
            // (the limited-pack tab on the chest tab); the gift-code form on the settings' second tab.
            int shopTabs = System.Enum.GetValues(typeof(ShopPanel.Tab)).Length;
            var tabContents = SceneBuild.Objects(menu.ShopPanel.transform, "TabContent", shopTabs);
            SceneBuild.Set(menu.ShopPanel, "tabContents", tabContents);
            SceneBuild.Set(menu.ShopPanel, "tabButtons", SceneBuild.Many<ButtonBase>(menu.ShopPanel.transform, "TabButton", shopTabs));
            var shopContainers = new[] { "chestContainer", "coinContainer", "gemContainer" };
            for (int i = 0; i < shopTabs; i++) ((Transform)SceneBuild.Get(menu.ShopPanel, shopContainers[i])).SetParent(tabContents[i].transform, false);
            SceneBuild.Make<LimitedPackTab>("LimitedPackTab", tabContents[(int)ShopPanel.Tab.Chest].transform);
            SceneBuild.Make<PanelGiftCode>("PanelGiftCode", ((GameObject)SceneBuild.Get(menu.SettingPanel, "tab2Panel")).transform);
            // The debug button's panel, spawned from a prefab.
            SceneBuild.Set(menu.SettingPanel, "UtilitiesPanel", SceneBuild.Prefab<UtilitiesPanel>("UtilitiesPanel").gameObject);
            SceneBuild.Make<HomeScene>("HomeScene", ui.transform);
            // The cat NPC: its speech line (with the reveal) and the cat's button, a child of the line.
            var npcLine = SceneBuild.Make<TMPro.TextMeshProUGUI>("NPCDialog", ui.transform);
            npcLine.gameObject.AddComponent<TextVisibleAnim>();
            var npc = npcLine.gameObject.AddComponent<NPCDialog>();
            SceneBuild.Set(npc, "_txtContent", npcLine);
            SceneBuild.Fill(npc, 2);

            // The guided home steps: an arrow (its first child bobs) and the targets, which carry
            // ButtonTutorial and a Canvas: the home icons (their buttons open the mail box and the
            // bags) and the panels' own buttons. A canvas root of its own over the home root, so it
            // stays on when the last step's button starts the level and the home root hides.
            var tutorial = SceneBuild.Make<TutorialControlUI>("TutorialControlUI");
            tutorial.gameObject.AddComponent<Canvas>();
            SceneBuild.Objects((RectTransform)SceneBuild.Get(tutorial, "arrowDirect"), "Arrow", 1)[0].AddComponent<UnityEngine.UI.Image>();
            var icons = new System.Collections.Generic.Dictionary<string, UnityEngine.Events.UnityAction> {
                { "mailBoxIcon", menu.ShowMailBoxPanel }, { "bagIcon", () => menu.ShowMaterialBagPanel() }, { "weaponBagIcon", menu.ShowSwordBagPanel } };
            foreach (var icon in icons)
            {
                var go = ((Canvas)SceneBuild.Get(tutorial, icon.Key)).gameObject;
                go.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(icon.Value);
                go.AddComponent<ButtonTutorial>();
            }
            var showUp = menu.MaterialBagPanel.showUpPanel;
            var extract = SceneBuild.Get(showUp, "leftExtractPanel");
            var level11 = ((StoryMapNormalItem[])SceneBuild.Get(menu.MapSelection, "normalMapItems"))[0];
            var buttons = new System.Collections.Generic.Dictionary<string, object> {
                { "claimGiftIcon", SceneBuild.Get(menu.MailBoxPanel.mailContent, "btnClaimGift") },
                { "closeMailBox", SceneBuild.Get(menu.MailBoxPanel, "closeButton") },
                { "extractDetail", SceneBuild.Get(showUp.detailMaterialPanel, "btnExtract") },
                { "btnWeaponSpells", ((ButtonBase[])SceneBuild.Get(extract, "tabs"))[0] },
                { "extractField", SceneBuild.Get(extract, "btnExtract") },
                { "closeRefund", SceneBuild.Get(extract, "btnSuccessOK") },
                { "closeMaterialBag", SceneBuild.Get(menu.MaterialBagPanel, "closeButton") },
                { "craftWeapon", SceneBuild.Get(craft, "btnCraft") },
                { "closeWeaponBag", SceneBuild.Get(menu.WeaponBagPanel, "closeButton") },
                { "btnLevel11", SceneBuild.Get(level11, "mainButton") },
                { "btnplay", SceneBuild.Get(SceneBuild.Get(menu, "EquipmentPanel"), "btnStartBattle") } };
            foreach (var button in buttons)
            {
                var go = ((Component)button.Value).gameObject;
                go.AddComponent<ButtonTutorial>();
                SceneBuild.Set(tutorial, button.Key, go.GetComponent<Canvas>() ?? go.AddComponent<Canvas>());
            }

            // The home screen's top bar: coin, gem and spell counters (taps open the shop or the bag).
            var top = SceneBuild.Objects(ui.transform, "TopGroup", 1)[0].transform;
            SceneBuild.Make<CoinInfo>("CoinInfo", top);
            SceneBuild.Make<GemInfo>("GemInfo", top);
            foreach (SpellInfo.SpellType type in System.Enum.GetValues(typeof(SpellInfo.SpellType)))
            {
                var spell = SceneBuild.Make<SpellInfo>("SpellInfo" + type, top);
                SceneBuild.Set(spell, "spellType", type);
            }
            // The home buttons the scene wires to the menu's panels (the mail box, material bag and
            // weapon bag icons are the tutorial's targets above).
            var homeButtons = new System.Collections.Generic.Dictionary<string, UnityEngine.Events.UnityAction> {
                { "MonsterPediaButton", menu.ShowMonsterPediaPanel }, { "DailyRewardButton", menu.ShowDailyRewardPanel },
                { "AchievementButton", menu.ShowAchievementPanel }, { "SettingButton", menu.ShowSettingPanel },
                { "MinimodeButton", menu.ShowMinimodePanel }, { "PetBagButton", menu.ShowPetBagPanel },
                { "HeroBagButton", menu.ShowCharacterBagPanel }, { "ShopButton", () => menu.ShowShopPanel() } };
            foreach (var button in homeButtons) SceneBuild.Make<ButtonBase>(button.Key, top).onClick.AddListener(button.Value);
        }

        // The story map as the scene lays it out: per zone of the map data, nine levels, a boss and a
        // special mission, in a scroll view.
        static void BuildStoryMap(StoryMapSelection map)
        {
            var mapData = DataManager.instance != null ? DataManager.instance.MapData : null;
            int Zones = mapData != null && mapData.ListMap != null ? System.Math.Max(1, mapData.ListMap.Count) : 4;
            var t = map.transform;
            var scroll = SceneBuild.Make<ScrollMapController>("ScrollMap", t);
            var scrollRect = scroll.gameObject.AddComponent<UnityEngine.UI.ScrollRect>();
            scrollRect.content = (RectTransform)SceneBuild.Objects(scroll.transform, "Content", 1)[0].transform;
            var zones = new RectTransform[Zones];
            for (int z = 0; z < Zones; z++) zones[z] = (RectTransform)SceneBuild.Objects(scrollRect.content, "Zone", 1)[0].transform;
            SceneBuild.Set(scroll, "zones", zones);
            SceneBuild.Set(map, "zoneName", SceneBuild.Many<TMPro.TextMeshProUGUI>(t, "ZoneName", Zones));
            SceneBuild.Set(map, "zoneStarProgress", SceneBuild.Many<TMPro.TextMeshProUGUI>(t, "ZoneStars", Zones));
            var normal = new StoryMapNormalItem[Zones * 9];
            var boss = new StoryMapBossItem[Zones];
            var special = new StoryMapSpecialItem[Zones];
            for (int z = 0; z < Zones; z++)
            {
                var zone = zones[z];
                for (int l = 0; l < 9; l++) normal[z * 9 + l] = MapItem<StoryMapNormalItem>(zone, "Level" + (z + 1) + "-" + (l + 1), z + 1);
                boss[z] = MapItem<StoryMapBossItem>(zone, "Level" + (z + 1) + "-10", z + 1);
                special[z] = SceneBuild.Make<StoryMapSpecialItem>("Special" + (z + 1), zone);
                SceneBuild.Set(special[z], "_zoneName", (ZoneName)(z + 1));
            }
            SceneBuild.Set(map, "normalMapItems", normal);
            SceneBuild.Set(map, "bossMapItems", boss);
            SceneBuild.Set(map, "specialMapItems", special);
        }

        static T MapItem<T>(Transform zone, string name, int zoneIndex) where T : StoryMapNormalItem
        {
            var item = SceneBuild.Make<T>(name, zone);
            if (item.GetComponent<UnityEngine.UI.Image>() == null) item.gameObject.AddComponent<UnityEngine.UI.Image>();
            item._zoneUI = (ZoneName)zoneIndex;
            SceneBuild.Set(item, "stars", SceneBuild.Objects(item.transform, "Star", 3));
            return item;
        }

        static PlayerController MakePlayer(Transform parent)
        {
            var go = new GameObject("Player");
            go.transform.SetParent(parent, false);
            go.tag = "Player";
            go.layer = LayerMask.NameToLayer("Character");
            // Saved inactive: GameManager.ResetPlayer enables it when a level starts.
            go.SetActive(false);
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<AudioSource>();
            var collider = go.AddComponent<BoxCollider2D>();
            var player = go.AddComponent<PlayerController>();
            player._thisCollider = collider;
            SceneBuild.Set(player, "PetPrefab", Prefabs.Pet());
            SceneBuild.Fill(player, 2);
            var skeleton = player._animation;
            skeleton.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            var weapons = player.gameObject.AddComponent<WeaponAttachmentController>();
            weapons.skeletonAnimation = skeleton;
            weapons.skeletonDataAsset = skeleton.skeletonDataAsset;
            weapons.templateSkinName = Prefabs.TemplateSkin;
            return player;
        }
    }
}
