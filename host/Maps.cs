using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The level maps the game loads by path (Resources "Maps/..."), built in code as prefabs: the
    /// tutorial map and the story maps of zone 1 whose MapInformation is in Resources/Data/MapData,
    /// plus the enemy prefabs those maps spawn (PrefabCache.Enemies). No art.
    /// </summary>
    public static class Maps
    {
        public static void Register(PrefabCache cache)
        {
            var enemyIds = new HashSet<EnemyTypeID>();
            var names = new List<string> { "level_story_1" };
            for (int level = 1; level <= 10; level++) names.Add("level1-" + level);
            foreach (var name in names)
            {
                var info = Resources.Load<MapInformation>("Data/MapData/" + name);
                if (info == null) continue;
                Resources.Register("Maps/Zone1/Level/" + name, StoryMap(name, info));
                foreach (var section in info.Sections)
                {
                    foreach (var e in section.Enemies) enemyIds.Add(e.Id);
                    if (section.Boss != null) enemyIds.Add(section.Boss.Id);
                }
            }
            // Level 1-8 is the Halloween map.
            Halloween(Resources.Load<GameObject>("Maps/Zone1/Level/level1-8"));
            Resources.Register("Maps/Tutorial/level-tutorial", TutorialMap());
            Resources.Register("Maps/Minimode/Level/Minimode_defend", DefendMap());
            // The matrix map picks 11 of its sections and the jump map one season JumpSections
            // entry per section (3): one section more than that, a few spawn points each.
            Resources.Register("Maps/Minimode/Level/Minimode_labyrinth", MiniMap("Minimode_labyrinth", MapType.MINIMODE_MATRIX, 12, 2));
            Resources.Register("Maps/Minimode/Level/Minimode_jump", MiniMap("Minimode_jump", MapType.MINIMODE_JUMP, 3, 4));

            var enemies = new List<GameObject>(cache.Enemies);
            foreach (var id in enemyIds)
                if (cache.GetPrefab(cache.Enemies, id.ToString()) == null) enemies.Add(EnemyPrefab(id).gameObject);
            cache.Enemies = enemies.ToArray();
            if (cache.ItemFinishGate == null) cache.ItemFinishGate = Gate("ItemFinishGate", GateType.Finish, null).gameObject;
            cache.Barrels = new[] { Barrel(BarrelType.BARREL1, "Barrel1", null).gameObject };
            cache.Chests = new[] { Chest("chest1", null).gameObject };
            cache.ChangeAreaGate = Door("ChangeAreaGate", null).gameObject;
        }

        // A story map: MapManager with its MapInformation, and per section the child groups that
        // LoadMapPrefabs fills.
        static GameObject StoryMap(string name, MapInformation info)
        {
            var go = Engine.Prefab(name);
            var map = go.AddComponent<MapManager>();
            map.MapInfo = info;
            map.leftWall = Child(go.transform, "LeftWall").transform;
            map.rightWall = Child(go.transform, "RightWall").transform;
            Child(go.transform, "StartPoint").transform.localPosition = info.StartPoint;
            Ground(go.transform, info.StartPoint);
            // Boss and defend maps spawn their enemies from the data; the other maps hold them placed.
            bool placed = info.Type != MapType.BOSS && info.Type != MapType.DEFEND;
            foreach (var section in info.Sections)
            {
                var area = Child(go.transform, section.Name);
                foreach (var group in new[] { "Enemies", "Chests", "Barrels", "Deco_OBJ", "Grass_OBJ", "ActionGround_OBJ" }) Child(area.transform, group);
                if (!placed) continue;
                foreach (var e in section.Enemies)
                {
                    var enemy = Enemy(EnemyType(e.Id), e.Id, e.Id.ToString(), area.transform.Find("Enemies"));
                    enemy.transform.localPosition = e.Position;
                    enemy.transform.localRotation = e.Rotation;
                    enemy.transform.localScale = e.Scale;
                    enemy.DropInfo = e.DropInfo;
                    enemy.UseNewCoinValue = e.UseNewCoinValue;
                    enemy.NewCoinValue = e.NewCoinValue;
                }
                foreach (var b in section.Barrels)
                    Place(Barrel(b.Type, b.Name, area.transform.Find("Barrels")), b.Position, b.Rotation, b.Scale).RewardSetting = b.Setting;
                foreach (var c in section.Chests)
                    Place(Chest(c.Name, area.transform.Find("Chests")), c.Position, c.Rotation, c.Scale).RewardSetting = c.Setting;
            }
            if (info.Type == MapType.BOSS) MapBoss(go.transform, info);
            // A level whose missions name a Discovery holds a door, and the gate it leads to.
            var level = Resources.Load<SMMapMissionData>("Data/MissionData").ListMissionData.SelectMany(m => m.ListLevelMission).FirstOrDefault(l => name == $"level{l.zone}-{l.level}");
            if (level != null && level.ListMission.Exists(m => m.Type == SMMissionType.Discovery))
            {
                var door = Door("Door", go.transform);
                door.transform.localPosition = info.StartPoint + new Vector3(16, 0, 0);
                door._nextGate = Door("DoorExit", go.transform);
                door._nextGate.transform.localPosition = info.StartPoint + new Vector3(24, 0, 0);
                door._nextGate._nextGate = door;
            }
            if (name == AdsMap)
            {
                AdsBox(go.transform, info.StartPoint + new Vector3(26, 0, 0));
                GoldPile(go.transform, info.StartPoint + new Vector3(10, 0, 0));
            }
            // A zone's special map holds the checkpoints of that zone's story dialogs, named by number.
            if (name.StartsWith("level_story_"))
            {
                var dialogs = SceneBuild.Asset<ConversationStory>().Conversations[int.Parse(name.Substring(12)) - 1].Contents;
                for (int i = 0; i < dialogs.Count; i++)
                {
                    var point = Child(go.transform, (i + 1).ToString());
                    point.tag = "CheckPointStory";
                    point.AddComponent<BoxCollider2D>().isTrigger = true;
                    point.transform.localPosition = info.StartPoint + new Vector3(8 * (i + 1), 0, 0);
                }
            }
            return go;
        }

        // The story map that holds an ad box and its dialog, and a gold pile.
        const string AdsMap = "level1-1";

        // The ground the map stands on: one wide box on the "Ground" layer whose top is the start point.
        static void Ground(Transform map, Vector3 start)
        {
            var ground = Child(map, "Ground");
            ground.layer = LayerMask.NameToLayer("Ground");
            ground.AddComponent<BoxCollider2D>().size = new Vector2(200, 1);
            ground.transform.localPosition = start + new Vector3(90, -0.5f, 0);
        }

        static T Place<T>(T c, Vector3 position, Quaternion rotation, Vector3 scale) where T : Component
        {
            c.transform.localPosition = position;
            c.transform.localRotation = rotation;
            c.transform.localScale = scale;
            return c;
        }

        // A barrel ("Barrel1"): its sprite, the trigger the sword hits and the broken pieces it leaves.
        static Barrel Barrel(BarrelType type, string name, Transform parent)
        {
            var go = parent == null ? Engine.Prefab(name) : Child(parent, name);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            var barrel = go.AddComponent<Barrel>();
            barrel.Type = type;
            var pieces = SceneBuild.Prefab<BrokeEffect>("BrokeEffect");
            foreach (var piece in pieces.GetComponentsInChildren<Rigidbody2D>(true)) piece.gameObject.AddComponent<SpriteRenderer>();
            barrel.BrokeEffect = pieces.gameObject;
            return barrel;
        }

        // A chest ("chest1"): its closed and open sprites, the trigger the sword hits and a plain reward.
        internal static Chest Chest(string name, Transform parent)
        {
            var go = parent == null ? Engine.Prefab(name) : Child(parent, name);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            var chest = go.AddComponent<Chest>();
            chest.RewardSetting = new RewardSetting();
            var sprites = SceneBuild.Sprites(name + "_", 2);
            chest.CloseSprite = sprites[0];
            chest.OpenSprite = sprites[1];
            return chest;
        }

        // A door (change-area gate) and the button over it that a tap takes (GateButton).
        static LevelGate Door(string name, Transform parent)
        {
            var door = Gate(name, GateType.ChangeArea, parent);
            UnityEngine.Object.DestroyImmediate(door._nextGate.gameObject);
            door.GetInsideButton.AddComponent<BoxCollider2D>().isTrigger = true;
            door.GetInsideButton.AddComponent<GateButton>();
            return door;
        }

        // The ad box (its egg prefab drops coins) and, beside it, the ad dialog that offers a reward.
        static void AdsBox(Transform map, Vector3 at)
        {
            var egg = SceneBuild.Prefab<AdsEgg>("AdsEgg");
            egg.gameObject.AddComponent<Rigidbody2D>();
            egg.gameObject.AddComponent<CircleCollider2D>();
            egg.CoinValue = 5;
            var box = SceneBuild.Make<AdsBox>("AdsBox", map);
            box.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            box.transform.localPosition = at;
            SceneBuild.Set(box, "_eggPrefab", egg.gameObject);
            var dialog = SceneBuild.Make<AdsDialog>("AdsDialog", map);
            dialog.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            dialog.transform.localPosition = at + new Vector3(4, 0, 0);
            SceneBuild.Set(dialog, "_rewardPrefab", egg.gameObject);
            ((SkeletonAnimation)SceneBuild.Get(dialog, "_animation")).gameObject.AddComponent<MeshRenderer>();
            // The claim button sits in the bubble (_dialogObject), so it answers taps only while the bubble is open.
            var claim = (GameObject)SceneBuild.Get(dialog, "_btnClaim");
            claim.transform.SetParent(((GameObject)SceneBuild.Get(dialog, "_dialogObject")).transform, false);
            claim.AddComponent<BoxCollider2D>();
        }

        // A gold pile: each of its three sword hits drops a coin (rate 100), then it goes.
        static void GoldPile(Transform map, Vector3 at)
        {
            var go = Child(map, "BigGold");
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            go.transform.localPosition = at;
            var gold = go.AddComponent<BigGold>();
            gold.smallGoldPrefab = Prefabs.Drop<CoinItem>("SmallGold", "Coin", c => c.CoinType = CoinType.BRONZE);
            gold.dropRate = 100;
            gold.totalHit = 3;
        }

        // A collect mini map (matrix, jump): its start point, the finish gate it holds, and sections
        // whose "Collectibles_spawn" child gets the targets dropped at the saved spawn points. The
        // sections lie 8 apart, so the gate (x 96 at most) is within the hero's reach (x 99).
        static GameObject MiniMap(string name, MapType type, int sections, int spawners)
        {
            var info = ScriptableObject.CreateInstance<MapInformation>();
            info.Name = name;
            info.Type = type;
            for (int s = 0; s < sections; s++)
            {
                var section = new AreaInfo { Name = "Section" + (s + 1) };
                for (int i = 0; i < spawners; i++) section.MiniModeSpawners.Add(new Vector2(8 * s + 2 * i, 1));
                info.Sections.Add(section);
            }
            var go = StoryMap(name, info);
            foreach (var section in info.Sections) Child(go.transform.Find(section.Name), "Collectibles_spawn");
            var gate = Gate("FinishGate", GateType.Finish, go.transform);
            gate.tag = "FinishGate";
            gate.transform.localPosition = new Vector3(8 * sections, 1, 0);
            return go;
        }

        // A boss map's boss: the boss of its data as the "Boss" child MapManager takes, and the
        // finish gate that Boss.Start finds by its tag and hides until the boss dies.
        static void MapBoss(Transform map, MapInformation info)
        {
            var data = info.Sections[0].Boss;
            var game = typeof(Global).Assembly;
            var boss = Boss(game.GetType("Boss" + data.Id) ?? game.GetType(data.Id + "Hallo"), data.Id, map);
            boss.name = "Boss";
            boss.transform.localPosition = data.Position;
            UnityEngine.Object.DestroyImmediate(boss.FinishGate);
            boss.FinishGate = null;
            var gate = Gate("FinishGate", GateType.Finish, map);
            gate.tag = "FinishGate";
            gate.transform.localPosition = info.FinishGatePoint;
        }

        // The Halloween map: Halo enemies placed in its first section, and its Hallo boss, whose
        // prefab sets the Halloween event (its death drops candy).
        static void Halloween(GameObject map)
        {
            var enemies = map.transform.Find(map.GetComponent<MapManager>().MapInfo.Sections[0].Name).Find("Enemies");
            Enemy(typeof(E1Halo), EnemyTypeID.E1, "E1Halo", enemies).transform.localPosition = new Vector3(8, 1, 0);
            Enemy(typeof(E7_Madpine), EnemyTypeID.E7, "E7_Madpine", enemies).transform.localPosition = new Vector3(12, 1, 0);
            var lapis = Enemy(typeof(E38Lapis), EnemyTypeID.E38, "E38Lapis", enemies);
            lapis.transform.localPosition = new Vector3(16, 1, 0);
            SceneBuild.Set(lapis, "_animDead", new[] { "Dead_01" });
            SceneBuild.Set(lapis, "_child", null);
            SceneBuild.Set(lapis, "_totalHit", 9);
            SceneBuild.Set(lapis, "_lifeTime", 30f);
            map.transform.Find("Boss").GetComponent<Boss>().bossType = BossEventType.Halloween;
        }

        // The defend mini mode's map: a section, the bear beside it cooking cakes at its spawn
        // point (angered by the enemies' hits), and a spawner sending a short wave of mini-mode
        // enemies from both sides into the section.
        static GameObject DefendMap()
        {
            var info = ScriptableObject.CreateInstance<MapInformation>();
            info.Name = "Minimode_defend";
            info.Type = MapType.MINIMODE_DEFEND;
            info.Sections.Add(new AreaInfo { Name = "Section1" });
            var go = StoryMap(info.Name, info);
            var bear = Child(go.transform, "GrumpyBear").AddComponent<GrumpyBear>();
            bear.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            SceneBuild.Set(bear, "_reward", Engine.Prefab("Cake"));
            SceneBuild.Set(bear, "_cookDuration", 5f);
            SceneBuild.Set(bear, "_angryDuration", 2f);
            SceneBuild.Fill(bear, 3);
            ((SkeletonAnimation)SceneBuild.Get(bear, "_animation")).skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            ((Transform)SceneBuild.Get(bear, "_rewardSpawnPoint")).localPosition = new Vector3(1, 2, 0);
            var spawner = Child(go.transform, "MinimodeEnemySpawner").AddComponent<MinimodeEnemySpawner>();
            var points = new[] { Child(go.transform, "SpawnLeft").transform, Child(go.transform, "SpawnRight").transform };
            points[0].localPosition = new Vector3(-10, 0, 0);
            points[1].localPosition = new Vector3(10, 0, 0);
            SceneBuild.Set(spawner, "_spawnPoints", points);
            SceneBuild.Set(spawner, "_parentTranform", go.transform.Find("Section1").Find("Enemies"));
            SceneBuild.Set(spawner, "StartDelay", 2f);
            var enemies = new[] { Enemy(typeof(MiniMode.E4Minimode), EnemyTypeID.E4, "E4Minimode", null).gameObject, Enemy(typeof(MiniMode.E9Minimode), EnemyTypeID.E9, "E9Minimode", null).gameObject };
            var turn = new MinimodeEnemyTurn { Enemies = enemies, Amount = 2, DelayTime = 1, LimitTime = 20 };
            SceneBuild.Set(spawner, "WaveSetting", new MinimodeEnemyWave { Turns = new[] { turn, turn, turn }, DelayTime = 1 });
            return go;
        }

        // The tutorial map: its start point and ground, the signs in the order the hero meets them (move,
        // attack before the training dummies (Enemy0), jump, and the end sign enabling the finish gate),
        // and the finish gate beyond the dummies, hidden, holding the exit gate their fall opens.
        static GameObject TutorialMap()
        {
            var go = Engine.Prefab("level-tutorial");
            var tutorial = go.AddComponent<TutorialMap>();
            Child(go.transform, "StartPoint");
            Ground(go.transform, Vector3.zero);
            var finish = Child(go.transform, "FinishGate");
            finish.transform.localPosition = new Vector3(22, 1, 0);
            var gate = Gate("Gate", GateType.Finish, finish.transform);
            finish.SetActive(false);
            Sign(go.transform, TutorialType.Move, "Tap the arrows to move", 2, null);
            Sign(go.transform, TutorialType.Attack1, "Tap the sword to hit the dummies", 4, null);
            Sign(go.transform, TutorialType.Jump, "Tap jump to leap up", 14, null);
            Sign(go.transform, TutorialType.End, "Walk into the gate to finish", 18, finish);
            var dummies = new Enemy0[2];
            for (int i = 0; i < dummies.Length; i++)
            {
                dummies[i] = (Enemy0)Enemy(typeof(Enemy0), EnemyTypeID.E0, "Dummy" + (i + 1), go.transform);
                dummies[i].transform.localPosition = new Vector3(6 + 4 * i, 1, 0);
                // E0 skips the data table: the dummy prefab holds its own stats.
                dummies[i].enemyInfo = SceneBuild.Asset<GEnemyData>().Datas.Find(e => e.SID == "E0");
            }
            SceneBuild.Set(tutorial, "dummies", dummies);
            SceneBuild.Set(tutorial, "gate", gate);
            return go;
        }

        // A tutorial sign (TutorialBoard): the trigger the hero walks into, its text and the background
        // that fades in; the end sign holds the finish gate it shows.
        static void Sign(Transform map, TutorialType type, string text, float x, GameObject finishGate)
        {
            var go = Child(map, "Board" + type);
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            go.transform.localPosition = new Vector3(x, 1, 0);
            var board = go.AddComponent<TutorialBoard>();
            board.type = type;
            SceneBuild.Set(board, "_textToShowContent", text);
            SceneBuild.Set(board, "_textMain", Child(go.transform, "Text").AddComponent<TMPro.TextMeshPro>());
            var bg = Child(go.transform, "BG");
            bg.AddComponent<SpriteRenderer>();
            SceneBuild.Set(board, "_mainBG", bg);
            SceneBuild.Set(board, "_FinishGate", finishGate);
        }

        static LevelGate Gate(string name, GateType type, Transform parent)
        {
            var go = parent == null ? Engine.Prefab(name) : Child(parent, name);
            go.layer = LayerMask.NameToLayer("Gate");
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            var gate = go.AddComponent<LevelGate>();
            gate.Type = type;
            SceneBuild.Fill(gate, 1);
            return gate;
        }

        // An enemy prefab named by its id, with the class of that id (Enemy<n>, else Enemy) and the
        // children Enemy finds: "Animation" (skeleton), "Collider" and "HealthBar".
        static Enemy EnemyPrefab(EnemyTypeID id)
        {
            return Enemy(EnemyType(id), id, id.ToString(), null);
        }

        // A boss as a map holds it (under "Boss" or in a wave), tagged "Boss": its skeleton child
        // "Animation", a body collider (as an enemy's) and the fields of its class filled.
        public static Boss Boss(Type type, EnemyTypeID id, Transform parent)
        {
            var go = Child(parent, type.Name);
            go.tag = "Boss";
            go.SetActive(false);
            go.AddComponent<Rigidbody2D>();
            var anim = Child(go.transform, "Animation");
            anim.AddComponent<MeshRenderer>();
            var skeleton = anim.AddComponent<SkeletonAnimation>();
            skeleton.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            var boss = (Boss)go.AddComponent(type);
            boss.id = id;
            boss._animation = skeleton;
            boss._collider = Body(go.transform);
            SceneBuild.Fill(boss, 1);
            // Its animations, picked by name in the inspector (named here after their fields).
            foreach (var f in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
                if (f.FieldType == typeof(string) && f.IsDefined(typeof(SpineAnimation), true) && string.IsNullOrEmpty((string)f.GetValue(boss)))
                    f.SetValue(boss, f.Name);
            go.SetActive(true);
            return boss;
        }

        static Type EnemyType(EnemyTypeID id)
        {
            var type = typeof(Global).Assembly.GetType("Enemy" + id.ToString().Substring(1));
            return type != null && typeof(Enemy).IsAssignableFrom(type) ? type : typeof(Enemy);
        }

        static Enemy Enemy(Type type, EnemyTypeID id, string name, Transform parent)
        {
            var go = parent == null ? Engine.Prefab(name) : Child(parent, name);
            go.tag = "Enemy";
            go.AddComponent<Rigidbody2D>();
            var anim = Child(go.transform, "Animation");
            anim.AddComponent<MeshRenderer>();
            anim.AddComponent<SkeletonAnimation>().skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            Body(go.transform);
            // The ranged enemy's muzzle, found by name.
            if (type == typeof(Enemy3)) Child(go.transform, "BulletSpawnPoint");
            var bar = Child(go.transform, "HealthBar");
            var hp = bar.AddComponent<HPBar>();
            SceneBuild.Fill(hp, 1);
            var enemy = (Enemy)go.AddComponent(type);
            enemy.id = id;
            SceneBuild.Fill(enemy, 1);
            return enemy;
        }

        // An enemy's or boss's body collider: on the layer that hurts the hero, standing on the pivot (the feet).
        static BoxCollider2D Body(Transform parent)
        {
            var body = Child(parent, "Collider");
            body.layer = LayerMask.NameToLayer("Enemy");
            var collider = body.AddComponent<BoxCollider2D>();
            collider.offset = new Vector2(0, 0.5f);
            return collider;
        }

        static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }
    }
}
