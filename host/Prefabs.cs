using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The prefabs the game spawns, built in code (no art): each an Engine.Prefab with the component
    /// the code expects, its fields filled as the prefab file would hold them.
    /// </summary>
    public static class Prefabs
    {
        public static PrefabCache MakePrefabCache()
        {
            var cache = ScriptableObject.CreateInstance<PrefabCache>();
            cache.name = "PrefabCache";
            SceneBuild.Fill(cache, 1);
            var intro = SceneBuild.Prefab<CanvasIntro>("CanvasIntro");
            intro.gameObject.AddComponent<Canvas>();
            SceneBuild.Set(intro, "images", SceneBuild.Many<UnityEngine.UI.Image>(intro.transform, "Slide", 3));
            cache.CanvasIntro = intro.gameObject;
            cache.OpenChestPopup = OpenChestPopup();
            cache.GiftCodeRewardPopup = SceneBuild.Prefab<GiftCodeRewardPopup>("GiftCodeRewardPopup").gameObject;
            cache.GrayMaterial = new Material(Shader.Find("Sprites/Gray")) { name = "GrayMaterial" };
            cache.NotificationText = SceneBuild.Prefab<NotificationText>("NotificationText").gameObject;
            // The mini modes' how-to-play popups (spawned as they are, no component read).
            cache.HowToPlayPopupMiniModeCuisine = Engine.Prefab("HowToPlayPopupMiniModeCuisine");
            cache.HowToPlayPopupMiniModeSky = Engine.Prefab("HowToPlayPopupMiniModeSky");
            cache.HowToPlayPopupMiniModeFrosty = Engine.Prefab("HowToPlayPopupMiniModeFrosty");
            cache.PlayerHealTextEffect = SceneBuild.Prefab<TextDamage>("PlayerHealTextEffect").gameObject;
            cache.PlayerDamageTextEffect = SceneBuild.Prefab<TextDamage>("PlayerDamageTextEffect").gameObject;
            cache.EnemyDamageTextEffect = SceneBuild.Prefab<TextDamage>("EnemyDamageTextEffect").gameObject;
            cache.EnemyDamageCritTextEffect = SceneBuild.Prefab<TextDamage>("EnemyDamageCritTextEffect").gameObject;
            cache.EnemyDamagePassiveTextEffect = SceneBuild.Prefab<TextDamage>("EnemyDamagePassiveTextEffect").gameObject;
            cache.IceDebuff = Engine.Prefab("IceDebuff");
            cache.IceDebuff.AddComponent<ParticleSystem>();
            // The in-level chests the cache holds (the ad dialog drops the wood or iron one), each dropping coins as a
            // map chest's data does: the wooden one what the dialog's own coin offer gives (100 to 200), the others more.
            cache.WoodChest = CoinChest("WoodChest", 100, 200);
            cache.IronChest = CoinChest("IronChest", 200, 300);
            cache.GoldChest = CoinChest("GoldChest", 300, 400);

            // One hero skin prefab per hero and skin of the data (named as PrefabCache looks them up).
            var ingame = new List<GameObject>();
            var ui = new List<GameObject>();
            var heroes = Resources.Load<GCharacterData>("Data/CharacterData");
            if (heroes != null && heroes.ListData != null)
                foreach (var hero in heroes.ListData.Datas)
                    foreach (var skin in hero.ListSkin)
                    {
                        ingame.Add(CharacterIngame($"CharacterIngame{hero.ID}_{skin.Id}"));
                        ui.Add(SkeletonUI($"CharacterUI{hero.ID}_{skin.Id}"));
                    }
            cache.CharacterIngame = ingame.ToArray();
            cache.CharacterUI = ui.ToArray();

            var petIngame = new List<GameObject>();
            var petUI = new List<GameObject>();
            var pets = Resources.Load<GPetData>("Data/PetData");
            if (pets != null && pets.ListData != null)
                foreach (var pet in pets.ListData.Datas)
                    foreach (var skin in pet.ListSkin)
                    {
                        petIngame.Add(SkeletonIngame($"PetIngame{pet.ID}_{skin.ID}"));
                        petUI.Add(SkeletonUI($"PetUI{pet.ID}_{skin.ID}"));
                    }
            cache.PetInGame = petIngame.ToArray();
            cache.PetUI = petUI.ToArray();
            return cache;
        }

        // The hit effects EffectManager spawns: an animator with a slash particle; a blood particle.
        public static GameObject HitEffect()
        {
            var hit = SceneBuild.Prefab<HitEffect>("HitEffect");
            hit.gameObject.AddComponent<Animator>();
            return hit.gameObject;
        }

        public static GameObject HitBloodEffect()
        {
            var go = Engine.Prefab("HitBloodEffect");
            go.AddComponent<ParticleSystem>();
            go.AddComponent<HitBloodEffect>();
            return go;
        }

        // The drop pool's prefabs, each with the tag (and layer) the player's pickup checks: coins of
        // three tiers, a material, HP potions and candy (counted one by one as the HUD collects).
        public static void SetDrops(DropItemSystem drops)
        {
            SceneBuild.Set(drops, "_bronzeCoinPrefab", Drop<CoinItem>("BronzeCoin", "Coin", c => c.CoinType = CoinType.BRONZE));
            SceneBuild.Set(drops, "_silverCoinPrefab", Drop<CoinItem>("SilverCoin", "Coin", c => c.CoinType = CoinType.SILVER));
            SceneBuild.Set(drops, "_goldCoinPrefab", Drop<CoinItem>("GoldCoin", "Coin", c => c.CoinType = CoinType.GOLD));
            SceneBuild.Set(drops, "_baseMaterialPrefab", Drop<DropItem>("BaseMaterial", "MaterialItem", null));
            SceneBuild.Set(drops, "_hpNormalPrefab", Drop<HPItem>("HPNormal", "HPItem", null));
            SceneBuild.Set(drops, "_hpMaxPrefab", Drop<HPItem>("HPMax", "MAX_HP_ITEM", null));
            SceneBuild.Set(drops, "_candyPrefab", Drop<DropItem>("Candy", "BanhItem", c => c.Type = DropItemType.MINIMODE_ITEM));
        }

        public static GameObject Drop<T>(string name, string tag, System.Action<T> setup) where T : Component
        {
            var go = Engine.Prefab(name);
            go.tag = tag;
            if (typeof(DropItem).IsAssignableFrom(typeof(T))) go.layer = LayerMask.NameToLayer("DropItem");
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            var c = go.AddComponent<T>();
            if (setup != null) setup(c);
            return go;
        }

        // An in-level chest prefab whose reward is coins from min to max, all dropped at once.
        static GameObject CoinChest(string name, int min, int max)
        {
            var chest = Maps.Chest(name, null);
            chest.RewardSetting.RewardType = BarrelRewardType.Coin;
            SceneBuild.Set(chest.RewardSetting, "_coinMinValue", min);
            SceneBuild.Set(chest.RewardSetting, "_coinMaxValue", max);
            return chest.gameObject;
        }

        // The chest-opening popup: its colour and sprite lists, the chest's animator, the strip of
        // received materials in a scroll view (grid) and the strip's item (background, icon, amount,
        // cover).
        static GameObject OpenChestPopup()
        {
            var popup = SceneBuild.Prefab<OpenChestPopup>("OpenChestPopup");
            SceneBuild.Set(popup, "colorCloudEffect", new[] { Color.yellow, Color.blue, Color.white });
            SceneBuild.Set(popup, "matTypeSprite", SceneBuild.Sprites("mat_type_", 4));
            SceneBuild.Set(popup, "matBGSprite", SceneBuild.Sprites("mat_bg_", 2));
            SceneBuild.Set(popup, "matBGEFSprite", SceneBuild.Sprites("mat_bg_ef_", 2));
            SceneBuild.Set(popup, "bgMaterialReceive", SceneBuild.Sprites("mat_receive_", 3));
            ((UnityEngine.UI.Image)SceneBuild.Get(popup, "imgChest")).gameObject.AddComponent<Animator>();
            var scroll = SceneBuild.Make<UnityEngine.UI.ScrollRect>("Scroll", popup.transform);
            var content = SceneBuild.Objects(SceneBuild.Objects(scroll.transform, "Viewport", 1)[0].transform, "Content", 1)[0];
            content.AddComponent<UnityEngine.UI.GridLayoutGroup>();
            scroll.content = (RectTransform)content.transform;
            SceneBuild.Set(popup, "receivedContent", content.transform);
            var item = (GameObject)SceneBuild.Get(popup, "itemReceive");
            item.AddComponent<UnityEngine.UI.Image>();
            var icon = SceneBuild.Make<UnityEngine.UI.Image>("Icon", item.transform);
            icon.gameObject.AddComponent<FitSizeTool>();
            SceneBuild.Make<TMPro.TextMeshProUGUI>("Amount", item.transform);
            SceneBuild.Make<UnityEngine.UI.Image>("Cover", item.transform);
            return popup.gameObject;
        }

        // The hero skeletons' skin that holds the weapon attachments' templates.
        public const string TemplateSkin = "template";

        // The player's pet (PlayerController.PetPrefab).
        public static PetBase Pet()
        {
            return SceneBuild.Prefab<PetBase>("Pet");
        }

        static GameObject SkeletonIngame(string name)
        {
            var go = Engine.Prefab(name);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<SkeletonAnimation>().skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            return go;
        }

        // A hero in a level: its skeleton, the weapon attachments and the hit boxes PlayerController finds.
        static GameObject CharacterIngame(string name)
        {
            var go = SkeletonIngame(name);
            var weapons = go.AddComponent<WeaponAttachmentController>();
            weapons.skeletonAnimation = go.GetComponent<SkeletonAnimation>();
            weapons.skeletonDataAsset = weapons.skeletonAnimation.skeletonDataAsset;
            weapons.templateSkinName = TemplateSkin;
            new GameObject("R_Hand_Sword_Box").transform.SetParent(go.transform, false);
            new GameObject("Push_Box").transform.SetParent(go.transform, false);
            return go;
        }

        static GameObject SkeletonUI(string name)
        {
            var go = Engine.Prefab(name);
            go.AddComponent<RectTransform>();
            go.AddComponent<SkeletonGraphic>().skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            return go;
        }
    }
}
