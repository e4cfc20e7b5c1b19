/*
 * Turns a map's child hierarchy into the serializable MapInformation and rebuilds objects from
 * that data. SaveData reads the StartPoint, the first FinishGate-tagged child and every
 * MapSection-tagged child sorted by name. For BOSS and DEFEND maps it records enemies, the boss,
 * decorations, barrels and chests; for other types it records collectible spawner positions. It
 * can destroy what it recorded. LoadMapPrefabs walks MapInfo.Sections, spawns prefabs under the
 * child with the same name as each section using its saved transforms, and for mini-mode maps
 * drops targets at randomly picked spawners. LoadDecoMapPrefabs and LoadEnemyPrefabs repeat only
 * the decoration or enemy part of that load. Loading needs the section children and their Enemies,
 * Chests, Barrels, Deco_OBJ and Collectibles_spawn sub-objects to keep the names they had at save
 * time.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class MapManager : MonoBehaviour
{
    /// <summary>
    /// SaveData writes Sections, Name, StartPoint and FinishGatePoint here, and the load methods
    /// read Type and Sections back from it.
    /// </summary>
    [SerializeField] public MapInformation MapInfo;
	[SerializeField] public Transform leftWall;
    [SerializeField] public Transform rightWall;

    /// <summary>
    /// With deleteObj true (the default), each recorded finish gate, enemy, decoration, barrel,
    /// chest and spawner is destroyed with DestroyImmediate once its data is read, which leaves the
    /// empty section containers for the load methods to fill; pass false to record without changing
    /// the hierarchy.
    /// </summary>
    public void SaveData(bool deleteObj = true)
    {
        // A fresh list on every call, so saving twice does not duplicate sections.
        MapInfo.Sections = new List<AreaInfo>();
        //Find All Object and save its information
        MapInfo.Name = transform.name;

        //Find Start Point
        Transform startPoint = transform.Find("StartPoint");
        // Without a StartPoint child the previously stored StartPoint is kept unchanged.
        if (startPoint)
        {
            MapInfo.StartPoint = startPoint.position;
        }

        //Find Finish Gate
        List<Transform> finish = transform.FindChildrenByTag("FinishGate");
        // Only the first FinishGate-tagged child is used; its local position is what
        // LoadMapPrefabs spawns the gate at, under this transform, for DEFAULT maps.
        if (finish != null && finish.Count > 0)
        {
            MapInfo.FinishGatePoint = finish[0].localPosition;

            if (deleteObj)
                DestroyImmediate(finish[0].gameObject);
        }

        //Find Stage
        List<Transform> maps = transform.FindChildrenByTag("MapSection");

        // Name order fixes the section index used later for JumpSections and the MATRIX picks;
        // string ordering puts Section_1, Section_10, Section_2 in that order.
        maps = maps.OrderBy(m => m.name).ToList();
        foreach (var item in maps)
        {
            var info = new AreaInfo { Name = item.name };
            // Only BOSS and DEFEND maps record objects here; every other type falls to the else
            // branch and records only collectible spawners.
            if (MapInfo.Type == MapType.BOSS || MapInfo.Type == MapType.DEFEND)
            {
                Transform enemyOBJ = item.Find("Enemies");
                if (enemyOBJ)
                {
                    var enemyList = enemyOBJ.GetComponentsInChildren<Enemy>();

                    foreach (var enemy in enemyList)
                        info.Enemies.Add(new EnemyMapInfo(enemy.GetComponent<Enemy>().id , enemy.transform.localPosition, enemy.transform.localScale, enemy.transform.localRotation , enemy.DropInfo , enemy.UseNewCoinValue , enemy.NewCoinValue));

                    // Only the first Boss found under Enemies is kept; with none found, Boss is
                    // set to null.
                    var boss = enemyOBJ.GetComponentsInChildren<Boss>();
                    if (boss != null && boss.Length > 0)
                        info.Boss = new EnemyMapInfo(boss[0].GetComponent<Boss>().id,
                            boss[0].transform.localPosition, boss[0].transform.localScale, boss[0].transform.localRotation);
                    else
                        info.Boss = null;
                    if (deleteObj)
                        foreach (var enemy in enemyList)
                            DestroyImmediate(enemy.gameObject);
                }

                Transform decoOBJ = item.Find("Deco_OBJ");
                if (decoOBJ)
                {
					// Casting the Transform enumerates only its direct children, so each direct
					// child of Deco_OBJ is one decoration and anything nested inside it travels
					// with it.
					List<Transform> deco = ((Transform)decoOBJ.transform).Cast<Transform>().ToList();
					info.DecoBackObjects.Clear();

					foreach (var objectInfo in deco)
                    {
	                    // The recorded name later becomes the Resources path
	                    // Maps/Decorations/<name> after TrimCloneName at load time.
	                    objectInfo.gameObject.TrimName();

	                    // Size stays (0,0) except for Z4DO_Dome_Center, whose first SpriteRenderer
	                    // (on it or a child) has its size saved so LoadMapPrefabs can restore the
	                    // resized sprite.
	                    Vector2 size = new Vector2(0f, 0f);
	                    if (objectInfo.gameObject.name.Equals("Z4DO_Dome_Center"))
	                    {
		                    SpriteRenderer renderer1 = objectInfo.GetComponentInChildren<SpriteRenderer>();
		                    if (renderer1)
		                    {
								size = new Vector2(renderer1.size.x , renderer1.size.y);
							}
	                    }
	                    info.DecoBackObjects.Add(new MapBasicObjectInfo(objectInfo.name, objectInfo.localPosition,objectInfo.localScale,objectInfo.localRotation , MapDecoType.DecoBackObj, size));
                    }

					if (deleteObj)
						foreach (var obj in deco)
							DestroyImmediate(obj.gameObject);
				}

                Transform barrelOBJ = item.Find("Barrels");
                Transform chestOBJ = item.Find("Chests");
				// Each barrel keeps its name, type, reward setting and local transform; at load
				// time the type, not the name, selects which prefab is spawned.
				if (barrelOBJ)
                {
                    var barrels = barrelOBJ.GetComponentsInChildren<Barrel>();

                    foreach (var barrel in barrels)
                    {
						info.Barrels.Add(new BarrelInfo(barrel.gameObject.name, barrel.Type, barrel.RewardSetting,  barrel.transform.localPosition, barrel.transform.localScale, barrel.transform.localRotation));
					}

					if (deleteObj)
						foreach (var barrel in barrels)
							DestroyImmediate(barrel.gameObject);
				}

                // Chests are recorded the same way as barrels; at load time their type maps to the
                // prefab names chest1 to chest3.
                if (chestOBJ)
                {
                    var chests = chestOBJ.GetComponentsInChildren<Chest>();

                    foreach (var barrel in chests)
                    {
	                    info.Chests.Add(new ChestInfo(barrel.gameObject.name, barrel.Type, barrel.RewardSetting, barrel.transform.localPosition, barrel.transform.localScale, barrel.transform.localRotation));
                    }

					if (deleteObj)
						foreach (var barrel in chests)
							DestroyImmediate(barrel.gameObject);
				}
            }
            else
            {
                // Non-BOSS/DEFEND maps keep the world positions, not local ones, of
                // Collectibles_spawn's direct children; LoadMapPrefabs picks random indexes into
                // this list.
                Transform collectibles = item.Find("Collectibles_spawn");
                if (collectibles)
                {
                    info.MiniModeSpawners.Clear();
                    List<Transform> collectibles_list = ((Transform)collectibles.transform).Cast<Transform>().ToList();

					foreach (var spawner in collectibles_list)
						info.MiniModeSpawners.Add(spawner.position);

					if (deleteObj)
						foreach (var spawner in collectibles_list)
							DestroyImmediate(spawner.gameObject);
				}
            }

            MapInfo.Sections.Add(info);
        }
    }

    /// <summary>
    /// Rebuilds a level from MapInfo: it sets the boss object, spawns the finish gate for DEFAULT
    /// maps and then handles each section. BOSS/DEFEND sections get their saved objects back; in
    /// MiniMode, spawner indexes are picked and targets are dropped at them.
    /// </summary>
    public void LoadMapPrefabs()
    {
        //load boss
        if (MapInfo.Type == MapType.BOSS)
        {
            // BOSS maps need a child named Boss; when Find returns null, reading .gameObject
            // throws.
            MapInfo.Boss = transform.Find("Boss").gameObject;
        }

        //for loop generate random miniTarget for loop
        List<int> randomMini = new List<int>();
        // For MINIMODE_MATRIX, 11 section indexes in 0..Sections.Count-1 are drawn, with the list
        // drawn so far passed to Utilities.RandomInt; a section whose loop index matches one of
        // them later gets one target.
        if (MapInfo.Type == MapType.MINIMODE_MATRIX)
        {
            for (int i = 0; i < 11; i++)
            {
                randomMini.Add(Utilities.RandomInt(0, MapInfo.Sections.Count - 1 , randomMini));
				Utilities.Log($"random mini:{randomMini[i]}");
			}
        }

		//load finish gate
		if (MapInfo.Type == MapType.DEFAULT)
        {

            // The gate comes from the prefab cache and is spawned under this transform at the
            // saved FinishGatePoint, only when the cache entry is set.
            GameObject prefabCache = Global.Instance.PrefabCache.ItemFinishGate;
            if (prefabCache)
            {
                ObjectPoolExtensions.Spawn(prefabCache, gameObject.transform,MapInfo.FinishGatePoint);
			}
		}

        // itr counts only sections whose child was found, because the increment sits inside the
        // areaOBJ check; a missing section child shifts the index of every later section for
        // randomMini and JumpSections.
        int itr = 0;
        foreach (var section in MapInfo.Sections)
        {
			Transform areaOBJ = transform.Find(section.Name);
            if (areaOBJ)
            {
	            // BOSS and DEFEND maps spawn their saved objects whatever the game mode; other map
	            // types do something per section only when the game mode is MiniMode.
	            if (MapInfo.Type == MapType.BOSS || MapInfo.Type == MapType.DEFEND)
	            {
		            Transform enemyOBJ = areaOBJ.Find("Enemies");
		            if (enemyOBJ)
		            {
			            foreach (var enemy in section.Enemies)
			            {
							// Enemy prefabs are looked up by the id as a string; an id with no
							// prefab is skipped.
							var prefab = Global.Instance.PrefabCache.GetPrefab(Global.Instance.PrefabCache.Enemies, enemy.Id.ToString());
							if (prefab)
				            {
					            var obj = prefab.Spawn(enemyOBJ.transform, enemy.Position, enemy.Rotation);
					            obj.transform.localScale = enemy.Scale;
								Enemy ew = obj.GetComponent<Enemy>();
								ew.DropInfo = enemy.DropInfo;
								ew.UseNewCoinValue = enemy.UseNewCoinValue;
								ew.NewCoinValue = enemy.NewCoinValue;
								// Spawned enemies are registered only when a GameManager exists;
								// LoadEnemyPrefabs spawns the same way but never registers them.
								if (GameManager.Instance != null)
								{
									GameManager.Instance.AddEnemyToList(ew);	
								}
				            }
			            }
		            }
		            else
			            Utilities.Log($"{section.Name} _mEnemies null...");

					Transform chestOBJ = areaOBJ.Find("Chests");
		            if (chestOBJ)
		            {
			            foreach (var chest in section.Chests)
			            {
				            // A chest type outside the three cases leaves the name empty, and the
				            // chest is spawned only if the lookup returns a prefab; the saved Name
				            // is then given to the spawned object.
				            string name = string.Empty;
				            switch (chest.Type)
				            {
					            case InGameChestType.Type1:
						            name = "chest1";
						            break;
					            case InGameChestType.Type2:
						            name = "chest2";
						            break;
					            case InGameChestType.Type3:
						            name = "chest3";
						            break;
				            }

				            var prefab = Global.Instance.PrefabCache.GetPrefab(Global.Instance.PrefabCache.Chests, name);
				            if (prefab)
				            {
					            var obj = prefab.Spawn(chestOBJ.transform, chest.Position, chest.Rotation);
					            obj.transform.localScale = chest.Scale;
					            obj.GetComponent<Chest>().RewardSetting = chest.Setting;
					            obj.name = chest.Name;
				            }
			            }
		            }
		            else
			            Utilities.Log($"{section.Name} _mChests null...");

					Transform barrelOBJ = areaOBJ.Find("Barrels");
		            if (barrelOBJ)
		            {
			            foreach (var barrel in section.Barrels)
			            {
				            string name = string.Empty;
				            switch (barrel.Type)
				            {
					            case BarrelType.BOX:
						            name = "BarrelBox";
						            break;
					            case BarrelType.BARREL1:
						            name = "Barrel1";
						            break;
					            case BarrelType.BARREL2:
						            name = "Barrel2";
						            break;
					            case BarrelType.BARREL3:
						            name = "Barrel3";
						            break;
				            }

				            var prefab = Global.Instance.PrefabCache.GetPrefab(Global.Instance.PrefabCache.Barrels, name);
				            if (prefab)
				            {
					            var obj = prefab.Spawn(barrelOBJ.transform, barrel.Position, barrel.Rotation);
					            obj.transform.localScale = barrel.Scale;
					            obj.GetComponent<Barrel>().RewardSetting = barrel.Setting;
					            obj.name = barrel.Name;
				            }
			            }
		            }
		            else
			            Utilities.Log($"{section.Name} _mBarrels null...");

		            Transform decoOBJ = areaOBJ.Find("Deco_OBJ");
		            if (decoOBJ)
		            {
			            foreach (var obj in section.DecoBackObjects)
			            {
				            // The path is built from the saved name after TrimCloneName; a name
				            // with no matching resource spawns nothing.
				            string resource = $"Maps/Decorations/{obj.Name.TrimCloneName()}";
				            GameObject prefab = Resources.Load<GameObject>(resource);

				            if (prefab)
				            {
					            var newObj = prefab.Spawn(decoOBJ.transform, obj.Position, obj.Rotation);
					            newObj.transform.localScale = obj.Scale;
					            newObj.name = obj.Name;

					            // Only the dome gets its saved SpriteRenderer size back;
					            // LoadDecoMapPrefabs has no such step.
					            if (newObj.gameObject.name.Equals("Z4DO_Dome_Center"))
					            {
							            SpriteRenderer renderer1 = newObj.GetComponentInChildren<SpriteRenderer>();
							            if (renderer1)
							            {
								            renderer1.size = obj.Size;
							            }
					            }
				            }
			            }
		            }
		            else
			            Utilities.Log($"{section.Name} _mDecos null...");
				}
	            else if (Global.Instance.GameMode == GameMode.MiniMode)
	            {
		            List<int> randomList = new List<int>();
		            if (MapInfo.Type == MapType.MINIMODE_DEFEND)
		            {
			            // GrumpyBear is searched for beside the section under the same parent; if
			            // it is missing, Find returns null and .transform throws.
			            MapInfo.DefendTarget = areaOBJ.parent.Find("GrumpyBear").transform;
		            }
		            else if (MapInfo.Type == MapType.MINIMODE_MATRIX)
		            {
                        // Each chosen section gets one target; integer Random.Range excludes its
                        // upper bound, so the index falls in 0..Count-1.
                        if(randomMini.Exists(m => m == itr))
                        {
							randomList.Add(Random.Range(0, section.MiniModeSpawners.Count));
						}
		            }
		            else if (MapInfo.Type == MapType.MINIMODE_JUMP)
		            {
						int amountTarget = 0;
						// The +1 makes MaxAmount reachable because integer Random.Range excludes
						// its upper bound; for example, MinAmount 2 and MaxAmount 4 give 2, 3 or 4
						// targets. JumpSections needs an entry for each found-section index.
						amountTarget = Random.Range(DataManager.instance.CurrentSeason.JumpSections[itr].MinAmount,DataManager.instance.CurrentSeason.JumpSections[itr].MaxAmount+1);
			            for (int i = 0; i < amountTarget; i++)
			            {
				            // Each pick passes randomList to Utilities.RandomInt together with the
				            // spawner range 0..Count-1.
				            int rdm = Utilities.RandomInt(0, section.MiniModeSpawners.Count - 1, randomList);
				            randomList.Add(rdm);
				            Utilities.Log($"random mini:{rdm}");
			            }
					}

		            Transform collectibles = areaOBJ.Find("Collectibles_spawn");
		            if (collectibles)
		            {
			            // MINIMODE_DEFEND adds no indexes, so only JUMP (TYPE3) and MATRIX (TYPE2)
			            // drop targets, each at the saved world position of the chosen spawner.
			            foreach (var m in randomList)
			            {
				            if (MapInfo.Type == MapType.MINIMODE_JUMP)
				            {
					            DropItemSystem.Instance.DropMiniTarget(MiniModeTargetItem.TYPE3, collectibles, section.MiniModeSpawners[m]);
				            }
                            else if(MapInfo.Type == MapType.MINIMODE_DEFEND)
				            {

				            }
				            else if(MapInfo.Type == MapType.MINIMODE_MATRIX)
				            {
					            DropItemSystem.Instance.DropMiniTarget(MiniModeTargetItem.TYPE2, collectibles, section.MiniModeSpawners[m]);
				            }
			            }
		            }
	            }

                itr++;
			}
        }
    }
    /// <summary>
    /// Spawns only decorations, and only for BOSS and DEFAULT maps, under each section's Deco_OBJ;
    /// unlike LoadMapPrefabs, it leaves the dome sprite size as the prefab has it.
    /// </summary>
    public void LoadDecoMapPrefabs()
    {
        foreach (var section in MapInfo.Sections)
        {
            Transform areaOBJ = transform.Find(section.Name);
            if (areaOBJ)
            {
                if (MapInfo.Type == MapType.BOSS || MapInfo.Type == MapType.DEFAULT)
                {
                    Transform decoOBJ = areaOBJ.Find("Deco_OBJ");
                    if (decoOBJ)
                    {
                        foreach (var obj in section.DecoBackObjects)
                        {
                            string resource = $"Maps/Decorations/{obj.Name.TrimCloneName()}";
                            GameObject prefab = Resources.Load<GameObject>(resource);

                            if (prefab)
                            {
                                var newObj = prefab.Spawn(decoOBJ.transform, obj.Position, obj.Rotation);
                                newObj.transform.localScale = obj.Scale;
                                newObj.name = obj.Name;
                            }
                        }
                    }
                    else
                        Utilities.Log($"{section.Name} _mDecos null...");
                }
            }
        }
    }

    /// <summary>
    /// Spawns the saved enemies for any map type whose section has an Enemies child, copying drop
    /// and coin settings, without adding them to GameManager.
    /// </summary>
    public void LoadEnemyPrefabs()
    {
        foreach (var section in MapInfo.Sections)
        {
            Transform areaOBJ = transform.Find(section.Name);
            if (areaOBJ)
            {
                Transform enemyOBJ = areaOBJ.Find("Enemies");
                if (enemyOBJ)
                {
                    foreach (var enemy in section.Enemies)
                    {
                        var prefab = Global.Instance.PrefabCache.GetPrefab(Global.Instance.PrefabCache.Enemies, enemy.Id.ToString());
                        if (prefab)
                        {
                            var obj = prefab.Spawn(enemyOBJ.transform, enemy.Position, enemy.Rotation);
                            obj.transform.localScale = enemy.Scale;
                            Enemy ew = obj.GetComponent<Enemy>();
                            ew.DropInfo = enemy.DropInfo;
                            ew.UseNewCoinValue = enemy.UseNewCoinValue;
                            ew.NewCoinValue = enemy.NewCoinValue;
                        }
                    }
                }
                else
                    Utilities.Log($"{section.Name} _mEnemies null...");
            }
        }
    }
}
