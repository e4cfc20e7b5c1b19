/*
 * Spawns loot in the scene: coins split into bronze, silver and gold pieces, tiered crafting
 * materials, HP potions, candies, chests and barrel enemies. RewardSetting holds a barrel's reward
 * flags and percentage rates. DropRewards reads it to spawn either every flagged kind or only the
 * first kind whose roll succeeds. Boss and enemy overloads turn their coin values into a total.
 * GetCoinValues breaks that total into denominations, and SpawnCoinWith creates the coins. Most
 * spawned objects are parented under the single shared instance reached through the static
 * Instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Rates are percentages from 0 to 100 passed to GetDecision rolls. RewardType is a flag set, so
/// several reward kinds can be enabled at once.
/// </summary>
[System.Serializable]
public class RewardSetting
{
    /// <summary>
    /// Only used when a single reward may drop: the dictionary entry that Last() returns in
    /// DropRewards then drops without a roll once the loop reaches it.
    /// </summary>
    public bool Compulsory;

    [EnumFlag]
    public BarrelRewardType RewardType;

    [Range(0, 100)] public float _coinAppearRate;

    [SerializeField] 
    [Space(10)]
    [Header("Coin Settings")]
    private int _coinMinValue = 1;

    [SerializeField] 
    private int _coinMaxValue = 1;
	
    /// <summary>
    /// Both bounds are inclusive because the int Random.Range excludes its maximum, so min 3 and
    /// max 7 yield 3 to 7. Equal bounds, or a minimum above the maximum, return the maximum.
    /// </summary>
    public int CoinValue()
    {
        if (_coinMinValue >= _coinMaxValue) return _coinMaxValue;
        
        return Random.Range(_coinMinValue, _coinMaxValue + 1);
    }

    [Header("Material Settings")]
    [Range(0, 100)]
    [Space(20)]
    public float _materialAppearRate;

    /// <summary>
    /// Each tier pairs an amount with a drop rate. The P tier rolls once per unit, while S, A and B
    /// each drop their whole amount on one roll.
    /// </summary>
    [Space(5)] public int _bMaterialAmount;
    [Range(0, 100)] public float _BMaterialRate;

    [Space(5)] public int _aMaterialAmount;
    [Range(0, 100)] public float _aMaterialRate;

    [Space(5)] public int _sMaterialAmount;
    [Range(0, 100)] public float _sMaterialRate;

    [Space(5)] public int _pMaterialAmount;
    [Range(0, 100)] public float _pMaterialRate;
    
    [Header("HP Potion Settings")]
    [Space(10)]
    public HPType _hpType;
    [Range(0, 100)] public float _hpAppearRate;

    [Space(10)]
    [Header("Enemy Settings")]

    public GameObject[] _enemies;

    public int[] _enemyAmount;

    /// <summary>
    /// When false, DropRewards stops at the first successful reward, and an enabled Enemy flag
    /// replaces every other reward.
    /// </summary>
    [Tooltip("That means it can drop material + coin + hp potion else it only drop 1 of them.")]
    public bool CanDropTogether = true;
}

public class DropItemSystem : MonoBehaviour
{
    #region Serializable Fields

    [SerializeField] private GameObject _bronzeCoinPrefab;
    [SerializeField] private GameObject _silverCoinPrefab;
    [SerializeField] private GameObject _goldCoinPrefab;
    [SerializeField] private GameObject _baseMaterialPrefab;
    [SerializeField] private GameObject _hpNormalPrefab;
    [SerializeField] private GameObject _hpMaxPrefab;
    [SerializeField] private GameObject _candyPrefab;
    #endregion

    public static DropItemSystem Instance { get; private set; }
    /// <summary>
    /// The first instance to wake becomes Instance, and any later copy destroys its whole
    /// GameObject at once.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    public void ClearSpawnedMaterials()
    {
        transform.ClearChilds();
    }

    public void DropHPPotion(Vector3 position)
    {
        // Potions appear one unit above the given point, under this object.
        _hpNormalPrefab.Spawn(transform, new Vector3(position.x, position.y + 1f, position.z));
    }

    private void DropEnemies(Vector3 position, RewardSetting rewardSetting)
    {
        // Spawns one enemy per array entry, all stacked one unit above the position and parented
        // to this object.
        foreach (var enemyPrefab in rewardSetting._enemies)
        {
            var posOffset = new Vector3(position.x, position.y + 1f, position.z);
            var barrelEnemy = Instantiate(enemyPrefab, posOffset, Quaternion.identity);
            barrelEnemy.transform.parent = transform;
        }
    }

    public void DropMaterials(Boss boss)
    {
        // Boss drops start 2.5 units above the boss, higher than the one-unit offset the other
        // overloads use.
        var posOffset = new Vector3(boss.transform.position.x, boss.transform.position.y + 2.5f, boss.transform.position.z);
        // Entries are tried from the highest drop rate down, and each gets its own independent
        // roll.
        var dropInfos = boss.DropInfo.OrderByDescending(d => d.DropRates);
        foreach (var mate in dropInfos)
        {
            if (Utilities.GetDecision(mate.DropRates))
            {
                var materialInfo = DataManager.instance.GetMaterial(mate.MaterialId);
                // A missing material id returns from the method, so the lower-rate entries after
                // it are never rolled.
                if (materialInfo == null)
                    return;
                // The int Random.Range excludes its maximum, hence the +1: QuantityMin 1 and
                // Quantity 3 give 1, 2 or 3 pieces.
                var rndQuantity = Random.Range(mate.QuantityMin,mate.Quantity + 1);
                SpawnBaseMaterial(posOffset, rndQuantity, materialInfo);
            }
        }
    }

    public void DropMaterials(Vector3 position, List<MaterialDropInfo> materialInfo)
    {
        var posOffset = new Vector3(position.x, position.y + 1f, position.z);
        // Entries are rolled in list order, and as in the boss overload an unknown id ends the
        // whole loop.
        foreach (var mate in materialInfo)
        {
            if (Utilities.GetDecision(mate.DropRates))
            {
                var matInfo = DataManager.instance.GetMaterial(mate.MaterialId);
                if (matInfo == null)
                    return;
                var rndQuantity = Random.Range(mate.QuantityMin,mate.Quantity + 1);
                SpawnBaseMaterial(posOffset, rndQuantity, matInfo);
            }
        }
    }

    public void DropEventXMaterial(Vector3 position, string mID, int amount)
    {
        var posOffset = new Vector3(position.x, position.y + 1f, position.z);
        var matInfo = DataManager.instance.GetMaterial(mID);
        if (matInfo == null)
            return;
        // The chance itself is drawn at random, from DropRate up to DropRateMax + 1, and then
        // rolled with GetDecision. The given amount spawns only if that roll succeeds.
        var rngDropRate = Random.Range(matInfo.DropRate,matInfo.DropRateMax + 1);
        if (!rngDropRate.GetDecision()) return;
        var materialInfo = DataManager.instance.GetMaterial(mID);
        if (materialInfo == null)
            return;
        
        SpawnBaseMaterial(posOffset, amount, materialInfo);
    }
    
    public void DropMaterials(Transform target, DropItem[] dropItems)
    {
        foreach (var mate in dropItems)
        {

            // Each DropItem prefab is rolled on its own info's DropRate. Each success is cloned
            // one unit above the target, parented here and renamed to the item's name.
            if (Utilities.GetDecision(mate._info.DropRate))
            {
                var posOffset = new Vector3(target.position.x, target.position.y + 1f, target.position.z);
                var item = Instantiate(mate, posOffset, Quaternion.identity);
                
                item.transform.parent = transform;
                item.name = mate._info.Name;
            }
        }
    }
    
    public void DropMaterials(Transform target, DropItem[] dropItems, float[] rates)
    {
        for (var i = 0; i < dropItems.Length; i++)
        {
            // rates[i] belongs to dropItems[i], so rates needs at least as many entries as
            // dropItems.
            if (rates[i].GetDecision())
            {
                var posOffset = new Vector3(target.position.x, target.position.y + 1f, target.position.z);
                var item = Instantiate(dropItems[i], posOffset, Quaternion.identity);
                item.transform.parent = transform;
                item.name = dropItems[i]._info.Name;
            }
        }
    }

    #region MINI MODE TARGET
    
    public void DropMiniTarget(MiniModeTargetItem type, Transform parent, Vector2 position)
    {
        // Reuses the base material prefab, but parents it to the caller's transform instead of
        // this object and initialises it with the target type.
        var fruit = _baseMaterialPrefab.Spawn(parent, position);
        fruit.GetComponent<DropItem>().Init(type);
    }
    #endregion

    private void DropMaterials(Vector3 position, RewardSetting rewardSetting, bool isSMat = false)
    {
        var posOffset = new Vector3(position.x, position.y + 1f, position.z);

        var dataM = DataManager.instance;
        
        // The P tier rolls once per unit: _pMaterialAmount 3 at 50 percent yields 0 to 3 pieces,
        // each a separately picked random P material.
        for (int i = 0; i < rewardSetting._pMaterialAmount; i++)
        {
            if (rewardSetting._pMaterialRate.GetDecision())
                SpawnBaseMaterial(posOffset, 1, dataM.GetRandomPMaterial());
        }
        
        // With isSMat the S tier drops without a roll and the method returns, skipping the A and B
        // tiers. Otherwise S, A and B each roll independently and can all drop.
        if (isSMat || rewardSetting._sMaterialRate.GetDecision())
        {
            SpawnBaseMaterial(posOffset, rewardSetting._sMaterialAmount,
                dataM.GetRandomSMaterial(1, mapIndex: PrefData.CurrentZone));
            if (isSMat) return;
        }

        if (rewardSetting._aMaterialRate.GetDecision())
        {
            SpawnBaseMaterial(posOffset, rewardSetting._aMaterialAmount,
                dataM.GetRandomAMaterial(1, mapIndex:PrefData.CurrentZone));
        }

        if (rewardSetting._BMaterialRate.GetDecision())
        {
            SpawnBaseMaterial(posOffset, rewardSetting._bMaterialAmount,
                dataM.GetRandomBMaterial(1, mapIndex:PrefData.CurrentZone));
        }
    }

    private void SpawnBaseMaterial(Vector3 spawnPos, int amount, MaterialInfor info)
    {
        Utilities.Log(info.Id);
        // Every piece gets the same MaterialInfor, and an amount of zero or less spawns nothing.
        for (var i = 0; i < amount; i++)
        {
            var material = _baseMaterialPrefab.Spawn(transform, spawnPos);
            material.GetComponent<DropItem>().Init(info);
        }
    }

    private void DropCoins(Vector3 position, RewardSetting rewardSetting)
    {
        // Rolls the barrel's coin total and spawns it as a mix of denominations.
        SpawnCoin(position, rewardSetting.CoinValue());
    }

    /// <summary>
    /// Splits a total into coins. GetCoinValues only returns bronze, silver and gold keys, so
    /// SpawnCoinWith never reaches its throwing default on this path.
    /// </summary>
    public void SpawnCoin(Vector3 position, int value)
    {
        var barrelCoins = GetCoinValues(value);
        SpawnCoinWith(position, barrelCoins);
    }

    private void SpawnCoinWith(Vector3 position, Dictionary<CoinType, int> data)
    {
        // Coins land one unit above the given position, so callers that already add 0.5 end up 1.5
        // units up.
        foreach (var coin in data)
        {
            switch (coin.Key)
            {
                case CoinType.BRONZE:
                    for (int i = 0; i < coin.Value; i++)
                    {
                        _bronzeCoinPrefab.Spawn(transform, position + Vector3.up);
                    }
                    break;
                case CoinType.SILVER:
                    for (int i = 0; i < coin.Value; i++)
                    {
                        _silverCoinPrefab.Spawn(transform, position + Vector3.up);
                    }
                    break;
                case CoinType.GOLD:
                    for (int i = 0; i < coin.Value; i++)
                    {
                        _goldCoinPrefab.Spawn(transform, position + Vector3.up);
                    }
                    break;
                case CoinType.PLATINUM:
                    _bronzeCoinPrefab.Spawn(transform, position + Vector3.up);
                    break;
                case CoinType.CRYSTAL:
                    _bronzeCoinPrefab.Spawn(transform, position + Vector3.up);
                    break;
                default:
                    // Any other coin type throws, and the coins not yet spawned are skipped.
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }

    public void SpawnBonusCoin(Transform target, Dictionary<CoinType, int> data)
    {
        // Only the dictionary's first entry is used. First throws on an empty dictionary, and
        // types other than bronze, silver and gold spawn nothing.
        var b = data.First();
        Vector3 offset = new Vector3(0, 0.5f, 0);
        for (int i = 0; i < b.Value; i++)
        {
            GameObject coinPref = null;
            switch (b.Key)
            {
                case CoinType.BRONZE:
                    coinPref = _bronzeCoinPrefab;
                    break;
                case CoinType.SILVER:
                    coinPref = _silverCoinPrefab;
                    break;
                case CoinType.GOLD:
                    coinPref = _goldCoinPrefab;
                    break;
                default:
                    break;
            }
            if (coinPref)
            {
                // coinPref is reused to hold the spawned instance, which appears half a unit above
                // the target and is then flagged as a bonus coin.
                coinPref = coinPref.Spawn(transform, target.position + offset);
                var coin = coinPref.GetComponent<CoinItem>();
                coin.IsBonusCoin = true;
            }
        }

    }

    public void SpawnCoin(Boss boss, int bonusPassive, bool useNewDrop = false, int newCoinValue = 0)
    {
        // useNewDrop replaces the boss mode's CoinValue with newCoinValue, and bonusPassive is
        // added either way. A value of 40 with bonus 5 spawns coins worth 45, half a unit above
        // the boss.
        SpawnCoin(boss.transform.position + new Vector3(0, 0.5f, 0), 
            (useNewDrop ? newCoinValue : boss.info.CurrentMode.CoinValue) + bonusPassive);
    }

    public void SpawnCoin(Enemy enemy, int bonusPassive, bool useNewDrop = false, int newCoinValue = 0)
    {
        // E0 enemies always drop exactly one bronze coin and ignore coin values, overrides and
        // bonusPassive.
        if (enemy.id == EnemyTypeID.E0)
        {
            var offsetCoin = new Vector3(0, 0.5f, 0);
            _bronzeCoinPrefab.Spawn(transform, enemy.transform.position + offsetCoin);
            return;
        }
        
        SpawnCoin(
            enemy.transform.position + new Vector3(0, 0.5f, 0), 
            (useNewDrop ? newCoinValue : enemy.enemyInfo.CurrentMode.CoinValue) + bonusPassive);
    }

    public void SpawnCandy(Enemy enemy, bool useNewDrop = false, int newCandyValue = 0)
    {
        // E0 enemies drop one candy. Other enemies drop newCandyValue candies, which is none with
        // the default 0.
        if(enemy.id == EnemyTypeID.E0)
        {
            var offsetCandy = new Vector3(0, 0.5f, 0);
            _candyPrefab.Spawn(transform, enemy.transform.position + offsetCandy);
            return;
        }

        for (var i = 0; i < newCandyValue; i++)
        {
            // Candies spawn 1.5 units above the enemy: the 0.5 offset plus Vector3.up.
            _candyPrefab.Spawn(transform, enemy.transform.position + new Vector3(0, 0.5f, 0) + Vector3.up);
        }
    }

    public void SpawnCandy(Vector3 position, int newCandyValue = 0)
    {
        for (var i = 0; i < newCandyValue; i++)
        {
            _candyPrefab.Spawn(transform, position + new Vector3(0, 0.5f, 0) + Vector3.up);
        }
    }

    /// <summary>
    /// Greedy split with a bronze cushion: up to 5 bronze coins first, then up to 5 silver, then as
    /// many gold as fit, more silver, and the leftover as bronze. With silver worth 10 and gold
    /// 100, a total of 237 gives 5 bronze (232 left), 5 silver (182), 1 gold (82), 8 more silver
    /// (2) and 2 more bronze. The result is 7 bronze, 13 silver and 1 gold.
    /// </summary>
    private Dictionary<CoinType, int> GetCoinValues(int totalValue)
    {
        int remainValue = totalValue;

        int nBronzeCoin = 0;
        int nSilverCoin = 0;
        int nGoldCoin = 0;

        int silverValue = CoinGemSystem.CoinValues[CoinType.SILVER];
        int goldValue = CoinGemSystem.CoinValues[CoinType.GOLD];

        // Totals of 5 or less become all bronze and return early, and a total of zero returns
        // three zero counts.
        if (remainValue > 5)
        {
            nBronzeCoin = 5;
            remainValue -= 5;
        }
        else
        {
            nBronzeCoin = remainValue;
            remainValue = 0;
        }

        if (remainValue <= 0)
        {
            return new Dictionary<CoinType, int>()
            {
                {CoinType.BRONZE, nBronzeCoin},
                {CoinType.SILVER, nSilverCoin},
                {CoinType.GOLD, nGoldCoin}
            };
        }

        // The comparison is strict, so a remainder of exactly one silver's worth is paid in
        // bronze: with silver 10, a total of 15 yields 15 bronze coins.
        if (remainValue > silverValue)
        {
            if (remainValue >= silverValue * 5)
            {
                nSilverCoin += 5;
                // nSilverCoin is 0 before this block, so this subtracts exactly five silver
                // values.
                remainValue -= silverValue * nSilverCoin;
            }
            else
            {
                nSilverCoin += remainValue / silverValue;
                remainValue -= (remainValue / silverValue) * silverValue;
            }
        }
        else
        {
            nBronzeCoin += remainValue;
            remainValue = 0;
        }

        if (remainValue >= goldValue)
        {
            var temp = remainValue / goldValue;
            remainValue -= goldValue * temp;
            nGoldCoin = temp;
        }

        if (remainValue >= silverValue)
        {
            nSilverCoin += remainValue / silverValue;
            remainValue -= silverValue * (remainValue / silverValue);
        }

        nBronzeCoin += remainValue;

        return new Dictionary<CoinType, int>()
        {
            {CoinType.BRONZE, nBronzeCoin},
            {CoinType.SILVER, nSilverCoin},
            {CoinType.GOLD, nGoldCoin}
        };
    }

    /// <summary>
    /// With CanDropTogether, every flagged kind drops. Enemies, the coin total and the material
    /// tiers need no type-level roll, and the HP potion drops only if _hpAppearRate succeeds.
    /// </summary>
    public void DropRewards(Vector3 position, RewardSetting rewardSetting)
    {
        //Check drop all at once
        if (rewardSetting.CanDropTogether)
        {
            if ((rewardSetting.RewardType & BarrelRewardType.Enemy) == BarrelRewardType.Enemy)
            {
                DropEnemies(position, rewardSetting);
            }
            
            //if drop coin
            if ((rewardSetting.RewardType & BarrelRewardType.Coin) == BarrelRewardType.Coin)
            {
                DropCoins(position, rewardSetting);
            }
            
            //if drop material
            if ((rewardSetting.RewardType & BarrelRewardType.Material) == BarrelRewardType.Material)
            {
                DropMaterials(position, rewardSetting);
            }
            
            //if drop hp potion
            if ((rewardSetting.RewardType & BarrelRewardType.HPPotion) == BarrelRewardType.HPPotion &&
                rewardSetting._hpAppearRate.GetDecision())
            {
                DropHPPotion(position);
            }

        }
        else
        {
            //if drop enemies
            if ((rewardSetting.RewardType & BarrelRewardType.Enemy) == BarrelRewardType.Enemy)
            {
                // With drops limited to one, an enabled Enemy flag spawns the enemies and nothing
                // else.
                DropEnemies(position, rewardSetting);
                return;
            }

            // Candidate kinds with their ranking rates. The keys are fixed strings that the switch
            // below must match exactly.
            Dictionary<string, float> dropRewardType = new Dictionary<string, float>();

            if ((rewardSetting.RewardType & BarrelRewardType.Coin) == BarrelRewardType.Coin)
                dropRewardType.Add("Coin",
                    !rewardSetting.Compulsory ? rewardSetting._coinAppearRate : rewardSetting._coinAppearRate);
            // Material is ranked by _materialAppearRate, or by _sMaterialRate when Compulsory, but
            // its roll in the switch uses _sMaterialRate and spawns only the S tier.
            if ((rewardSetting.RewardType & BarrelRewardType.Material) == BarrelRewardType.Material)
                dropRewardType.Add("Material",
                    !rewardSetting.Compulsory ? rewardSetting._materialAppearRate : rewardSetting._sMaterialRate);
            if ((rewardSetting.RewardType & BarrelRewardType.HPPotion) == BarrelRewardType.HPPotion)
                dropRewardType.Add("HPPotion", rewardSetting._hpAppearRate);

            bool droped = false;

            // sort drop rate
            foreach (var key in dropRewardType.OrderByDescending(key => key.Value))
            {
                Utilities.Log(string.Format("Key: {0}, Value: {1}", key.Key, key.Value));
                switch (key.Key)
                {
                    case "Coin":
                        if (rewardSetting._coinAppearRate.GetDecision() ||
                            (key.Key.Equals(dropRewardType.Last().Key) && rewardSetting.Compulsory))
                        {
                            DropCoins(position, rewardSetting);
                            droped = true;
                        
                        }
                        break;
                    case "Material":
                        if (rewardSetting._sMaterialRate.GetDecision() ||
                            (key.Key.Equals(dropRewardType.Last().Key) && rewardSetting.Compulsory))
                        {
                            DropMaterials(position, rewardSetting, true);
                            droped = true;
                        
                        }
                        break;
                    case "HPPotion":
                        if (rewardSetting._hpAppearRate.GetDecision() ||
                            (key.Key.Equals(dropRewardType.Last().Key) && rewardSetting.Compulsory))
                        {
                            DropHPPotion(position);
                            droped = true;
                        
                        }
                        break;
                }
                
                // A failed roll falls through to the next kind. If every roll fails and nothing is
                // guaranteed, nothing drops.
                if (droped) break;
            }

            
        }
    }

    /// <summary>
    /// Coin values go through the denomination split, chests come from the global prefab cache,
    /// potions appear one unit up, and other types spawn nothing.
    /// </summary>
    public void DropIngameReward(IngameRewardType rewardType, Vector3 position, int value)
    {
        switch (rewardType)
        {
            case IngameRewardType.Coin:
                SpawnCoin(position, value);
                break;
            case IngameRewardType.WoodenBox:
                Global.Instance.PrefabCache.WoodChest.Spawn(transform, position);
                break;
            case IngameRewardType.IronBox:
                Global.Instance.PrefabCache.IronChest.Spawn(transform, position);
                break;
            case IngameRewardType.GoldBox:
                Global.Instance.PrefabCache.GoldChest.Spawn(transform, position);
                break;
            case IngameRewardType.HPPotion:
                _hpNormalPrefab.Spawn(transform, new Vector3(position.x, position.y + 1f, position.z));
                break;
            default:
                break;
        }
    }
}
