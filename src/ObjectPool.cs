using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Ring-buffer pools keyed by an int type code; each pool hands out slots in rotation and never
/// tracks which objects are still in use.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other components can use it from their own Start; the last instance to wake
    /// wins.
    /// </summary>
    public static ObjectPool Instance;

    public Transform groundParent;
    public Transform platformParent;
    public Transform collectableParent;
    public Transform obstacleParent;

    /// <summary>
    /// Each pool is an array, a cursor and a size constant; the array length and the constant must
    /// match or the wrap in IncrementList skips slots or indexes past the end.
    /// </summary>
    GameObject[] smallCoinObjs = new GameObject[smallCoinPoolSize];
    int currentSmallCoinIndex = 0;
    const int smallCoinPoolSize = 50;
    GameObject coinPrefab;

    GameObject[] largeCoinObjs = new GameObject[largeCoinPoolSize];
    int currentLargeCoinIndex = 0;
    const int largeCoinPoolSize = 20;
    GameObject largeCoinPrefab;



    GameObject[] birdObjs = new GameObject[birdPoolSize];
    int currentBirdIndex = 0;
    const int birdPoolSize = 10;
    GameObject birdPrefab;

    GameObject[] boulderObjs = new GameObject[boulderPoolSize];
    int currentBoulderIndex = 0;
    const int boulderPoolSize = 2;
    GameObject boulderPrefab;

    GameObject[] beeObjs = new GameObject[beePoolSize];
    int currentBeeIndex = 0;
    const int beePoolSize = 2;
    GameObject beePrefab;

    GameObject[] fireObjs = new GameObject[firePoolSize];
    int currentFireIndex = 0;
    const int firePoolSize = 10;
    GameObject firePrefab;

    GameObject[] floorSpikeObjs = new GameObject[floorSpikePoolSize];
    int currentFloorSpikeIndex = 0;
    const int floorSpikePoolSize = 3;
    GameObject floorSpikePrefab;

    GameObject[] flyTrapObjs = new GameObject[flyTrapPoolSize];
    int currentFlyTrapIndex = 0;
    const int flyTrapPoolSize = 10;
    GameObject flyTrapPrefab;

    GameObject[] snakeObjs = new GameObject[snakePoolSize];
    int currentSnakeIndex = 0;
    const int snakePoolSize = 5;
    GameObject snakePrefab;

    GameObject[] waspObjs = new GameObject[waspPoolSize];
    int currentWaspIndex = 0;
    const int waspPoolSize = 10;
    GameObject waspPrefab;

    GameObject[] waterfallSoundObjs = new GameObject[waterfallSoundPoolSize];
    int currentWaterfallSoundIndex = 0;
    const int waterfallSoundPoolSize = 10;
    GameObject waterfallSoundPrefab;



    GameObject[] lPlatformObjs = new GameObject[leftPlatformPoolSize];
    int currentLPlatformIndex = 0;
    const int leftPlatformPoolSize = 50;
    GameObject platformLPrefab;
    GameObject[] mPlatformObjs = new GameObject[midPlatformPoolSize];
    int currentMPlatformIndex = 0;
    const int midPlatformPoolSize = 200;
    GameObject platformMidPrefab;
    GameObject[] rPlatformObjs = new GameObject[rightPlatformPoolSize];
    int currentRPlatformIndex = 0;
    const int rightPlatformPoolSize = 50;
    GameObject platformRPrefab;



    GameObject[] lGroundObjs = new GameObject[leftGroundPoolSize];
    int currentLGroundIndex = 0;
    const int leftGroundPoolSize = 30;
    GameObject groundLeftGrassPrefab;
    GameObject[] mGroundObjs = new GameObject[midGroundPoolSize];
    int currentMGroundIndex = 0;
    const int midGroundPoolSize = 150;
    GameObject groundCenterGrassPrefab;
    GameObject[] rGroundObjs = new GameObject[rightGroundPoolSize];
    int currentRGroundIndex = 0;
    const int rightGroundPoolSize = 30;
    GameObject groundRightGrassPrefab;

    GameObject[] lUndergroundObjs = new GameObject[leftUndergroundPoolSize];
    int currentLUGroundIndex = 0;
    const int leftUndergroundPoolSize = 30;
    GameObject groundLeftUnderGrassPrefab;
    GameObject[] mUndergroundObjs = new GameObject[midUndergroundPoolSize];
    int currentMUGroundIndex = 0;
    const int midUndergroundPoolSize = 150;
    GameObject groundCenterUnderGrassPrefab;
    GameObject[] rUndergroundObjs = new GameObject[rightUndergroundPoolSize];
    int currentRUGroundIndex = 0;
    const int rightUndergroundPoolSize = 30;
    GameObject groundRightUnderGrassPrefab;

    GameObject[] lWaterObjs = new GameObject[leftWaterPoolSize];
    int currentLWaterIndex = 0;
    const int leftWaterPoolSize = 20;
    GameObject groundLeftWaterPrefab;
    GameObject[] mWaterObjs = new GameObject[midWaterPoolSize];
    int currentMWaterIndex = 0;
    const int midWaterPoolSize = 100;
    GameObject groundCenterWaterPrefab;
    GameObject[] rWaterObjs = new GameObject[rightWaterPoolSize];
    int currentRWaterIndex = 0;
    const int rightWaterPoolSize = 20;
    GameObject groundRightWaterPrefab;

    GameObject[] lUnderwaterObjs = new GameObject[leftUnderwaterPoolSize];
    int currentLUWaterIndex = 0;
    const int leftUnderwaterPoolSize = 20;
    GameObject groundLeftUnderWaterPrefab;
    GameObject[] mUnderwaterObjs = new GameObject[midUnderwaterPoolSize];
    int currentMUWaterIndex = 0;
    const int midUnderwaterPoolSize = 100;
    GameObject groundCenterUnderWaterPrefab;
    GameObject[] rUnderwaterObjs = new GameObject[rightUnderwaterPoolSize];
    int currentRUWaterIndex = 0;
    const int rightUnderwaterPoolSize = 20;
    GameObject groundRightUnderWaterPrefab;

    /// <summary>
    /// Publishes the singleton and fills the pools, so other components can use them from their own Start.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        FillPools();
    }

    /// <summary>
    /// Loads every prefab and fills every pool up front, so the first spawn during play never waits
    /// on Instantiate for a preloaded slot.
    /// </summary>
    private void FillPools()
    {
        string assetsPath = "Games/JungleFrenzy/Prefabs/";
        // Reads .asset straight after starting the request, which forces the load to finish
        // synchronously on the same frame.
        groundLeftGrassPrefab = (GameObject)Resources.LoadAsync(assetsPath + "GroundPrefabs/GroundLeftGrass").asset;
        groundCenterGrassPrefab = (GameObject)Resources.LoadAsync(assetsPath + "GroundPrefabs/GroundCenterGrass").asset;
        groundRightGrassPrefab = (GameObject)Resources.LoadAsync(assetsPath + "GroundPrefabs/GroundRightGrass").asset;
        groundLeftUnderGrassPrefab = (GameObject)Resources.LoadAsync(assetsPath + "GroundPrefabs/UnderGroundLeftGrass").asset;
        groundCenterUnderGrassPrefab = (GameObject)Resources.LoadAsync(assetsPath + "GroundPrefabs/UnderGroundCenterGrass").asset;
        groundRightUnderGrassPrefab = (GameObject)Resources.LoadAsync(assetsPath + "GroundPrefabs/UnderGroundRightGrass").asset;

        groundLeftWaterPrefab = (GameObject)Resources.LoadAsync(assetsPath + "GroundPrefabs/GroundLeftWater").asset;
        groundCenterWaterPrefab = (GameObject)Resources.LoadAsync(assetsPath + "GroundPrefabs/GroundCenterWater").asset;
        groundRightWaterPrefab = (GameObject)Resources.LoadAsync(assetsPath + "GroundPrefabs/GroundRightWater").asset;
        groundLeftUnderWaterPrefab = (GameObject)Resources.LoadAsync(assetsPath + "GroundPrefabs/UnderGroundLeftWater").asset;
        groundCenterUnderWaterPrefab = (GameObject)Resources.LoadAsync(assetsPath + "GroundPrefabs/UnderGroundCenterWater").asset;
        groundRightUnderWaterPrefab = (GameObject)Resources.LoadAsync(assetsPath + "GroundPrefabs/UnderGroundRightWater").asset;
        waterfallSoundPrefab = (GameObject)Resources.LoadAsync(assetsPath + "WaterfallSound").asset;

        platformLPrefab = (GameObject)Resources.LoadAsync(assetsPath + "PlatformL").asset;
        platformMidPrefab = (GameObject)Resources.LoadAsync(assetsPath + "PlatformMid").asset;
        platformRPrefab = (GameObject)Resources.LoadAsync(assetsPath + "PlatformR").asset;
        coinPrefab = (GameObject)Resources.LoadAsync(assetsPath + "TurningCoinDiamond").asset; // small coin
        largeCoinPrefab = (GameObject)Resources.LoadAsync(assetsPath + "TurningCoinStar").asset;
        waspPrefab = (GameObject)Resources.LoadAsync(assetsPath + "Wasp").asset;
        beePrefab = (GameObject)Resources.LoadAsync(assetsPath + "Bees").asset;
        firePrefab = (GameObject)Resources.LoadAsync(assetsPath + "Fire").asset;
        flyTrapPrefab = (GameObject)Resources.LoadAsync(assetsPath + "FlyTrap").asset;
        floorSpikePrefab = (GameObject)Resources.LoadAsync(assetsPath + "FloorSpikes").asset;
        birdPrefab = (GameObject)Resources.LoadAsync(assetsPath + "Bird").asset;
        boulderPrefab = (GameObject)Resources.LoadAsync(assetsPath + "Boulder").asset;
        snakePrefab = (GameObject)Resources.LoadAsync(assetsPath + "Snake").asset;

        // Negative codes are ground and water pieces, positive codes are platforms, collectables
        // and obstacles; each code must match across GetObjectPrefab, GetObjectFromList,
        // AddNewObjectToPool and IncrementList.
        InitType(leftGroundPoolSize, -1, groundParent);
        InitType(midGroundPoolSize, -2, groundParent);
        InitType(rightGroundPoolSize, -3, groundParent);

        InitType(leftUndergroundPoolSize, -4, groundParent);
        InitType(midUndergroundPoolSize, -5, groundParent);
        InitType(rightUndergroundPoolSize, -6, groundParent);

        InitType(leftWaterPoolSize, -11, groundParent);
        InitType(midWaterPoolSize, -12, groundParent);
        InitType(rightWaterPoolSize, -13, groundParent);

        InitType(leftUnderwaterPoolSize, -14, groundParent);
        InitType(midUnderwaterPoolSize, -15, groundParent);
        InitType(rightUnderwaterPoolSize, -16, groundParent);

        InitType(leftPlatformPoolSize, 1, platformParent);
        InitType(midPlatformPoolSize, 2, platformParent);
        InitType(rightPlatformPoolSize, 3, platformParent);

        InitType(smallCoinPoolSize, 11, collectableParent);
        InitType(largeCoinPoolSize, 12, collectableParent);


        InitType(waspPoolSize, 21, obstacleParent);
        InitType(beePoolSize, 22, obstacleParent);
        InitType(firePoolSize, 23, obstacleParent);
        InitType(flyTrapPoolSize, 25, obstacleParent);
        InitType(floorSpikePoolSize, 26, obstacleParent);
        InitType(birdPoolSize, 31, obstacleParent);
        InitType(boulderPoolSize, 32, obstacleParent);
        InitType(snakePoolSize, 33, obstacleParent);
        // Code 41 has no case in the parent switch order here, but it goes under obstacleParent
        // like the other hazards.
        InitType(waterfallSoundPoolSize, 41, obstacleParent);
    }

    /// <summary>
    /// Instantiates _poolSize inactive copies of one type and advances that cursor once per copy,
    /// so after a full pool the cursor has wrapped back to 0.
    /// </summary>
    void InitType(int _poolSize, int _type, Transform _parent)
    {
        for (int i = 0; i < _poolSize; i++)
        {
            GameObject prefab = GetObjectPrefab(_type);
            // Only logs; Instantiate is still called with the null prefab and will throw.
            if (prefab == null) { Debug.LogError("Null Object: " + _type); } // key variable is incorrect
            GameObject obj = Instantiate(prefab, _parent);
            AddNewObjectToPool(_type, obj);
            IncrementList(_type);
            // Deactivated last, so each copy is stored and counted before it is hidden.
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the object at the current cursor without advancing it; null for an unknown code or a
    /// slot never filled.
    /// </summary>
    private GameObject GetObjectFromList(int _type)
    {
        switch (_type)
        {
            case -1:            return lGroundObjs[currentLGroundIndex];
            case -2:            return mGroundObjs[currentMGroundIndex];
            case -3:            return rGroundObjs[currentRGroundIndex];

            case -4:            return lUndergroundObjs[currentLUGroundIndex];
            case -5:            return mUndergroundObjs[currentMUGroundIndex];
            case -6:            return rUndergroundObjs[currentRUGroundIndex];

            case -11:           return lWaterObjs[currentLWaterIndex];
            case -12:           return mWaterObjs[currentMWaterIndex];
            case -13:           return rWaterObjs[currentRWaterIndex];

            case -14:           return lUnderwaterObjs[currentLUWaterIndex];
            case -15:           return mUnderwaterObjs[currentMUWaterIndex];
            case -16:           return rUnderwaterObjs[currentRUWaterIndex];

            case 1:             return lPlatformObjs[currentLPlatformIndex];
            case 2:             return mPlatformObjs[currentMPlatformIndex];
            case 3:             return rPlatformObjs[currentRPlatformIndex];

            case 11:            return smallCoinObjs[currentSmallCoinIndex];
            case 12:            return largeCoinObjs[currentLargeCoinIndex];

            case 21:            return waspObjs[currentWaspIndex];
            case 22:            return beeObjs[currentBeeIndex];
            case 23:            return fireObjs[currentFireIndex];
            case 25:            return flyTrapObjs[currentFlyTrapIndex];
            case 26:            return floorSpikeObjs[currentFloorSpikeIndex];
            case 31:            return birdObjs[currentBirdIndex];
            case 32:            return boulderObjs[currentBoulderIndex];
            case 33:            return snakeObjs[currentSnakeIndex];
            case 41:            return waterfallSoundObjs[currentWaterfallSoundIndex];
            default:            return null;
        }
    }

    /// <summary>
    /// Maps a type code to its loaded prefab; stays null for unknown codes or if the resource
    /// failed to load.
    /// </summary>
    private GameObject GetObjectPrefab(int _type)
    {
        GameObject result = null;
        switch (_type)
        {
            case -1:            result = groundLeftGrassPrefab; break;
            case -2:            result = groundCenterGrassPrefab; break;
            case -3:            result = groundRightGrassPrefab; break;

            case -4:            result = groundLeftUnderGrassPrefab; break;
            case -5:            result = groundCenterUnderGrassPrefab; break;
            case -6:            result = groundRightUnderGrassPrefab; break;

            case -11:           result = groundLeftWaterPrefab; break;
            case -12:           result = groundCenterWaterPrefab; break;
            case -13:           result = groundRightWaterPrefab; break;

            case -14:           result = groundLeftUnderWaterPrefab; break;
            case -15:           result = groundCenterUnderWaterPrefab; break;
            case -16:           result = groundRightUnderWaterPrefab; break;

            case 1:             result = platformLPrefab; break;
            case 2:             result = platformMidPrefab; break;
            case 3:             result = platformRPrefab; break;

            case 11:            result = coinPrefab; break;
            case 12:            result = largeCoinPrefab; break;

            case 21:            result = waspPrefab; break;
            case 22:            result = beePrefab; break;
            case 23:            result = firePrefab; break;
            case 25:            result = flyTrapPrefab; break;
            case 26:            result = floorSpikePrefab; break;
            case 31:            result = birdPrefab; break;
            case 32:            result = boulderPrefab; break;
            case 33:            result = snakePrefab; break;
            case 41:            result = waterfallSoundPrefab; break;
        }
        return result;
    }

    /// <summary>
    /// Overwrites the slot at the current cursor, so any object already there drops out of the
    /// pool.
    /// </summary>
    private void AddNewObjectToPool(int _type, GameObject _obj)
    {
        switch (_type)
        {
            case -1:            lGroundObjs[currentLGroundIndex] = _obj; break;
            case -2:            mGroundObjs[currentMGroundIndex] = _obj; break;
            case -3:            rGroundObjs[currentRGroundIndex] = _obj; break;

            case -4:            lUndergroundObjs[currentLUGroundIndex] = _obj; break;
            case -5:            mUndergroundObjs[currentMUGroundIndex] = _obj; break;
            case -6:            rUndergroundObjs[currentRUGroundIndex] = _obj; break;

            case -11:           lWaterObjs[currentLWaterIndex] = _obj; break;
            case -12:           mWaterObjs[currentMWaterIndex] = _obj; break;
            case -13:           rWaterObjs[currentRWaterIndex] = _obj; break;

            case -14:           lUnderwaterObjs[currentLUWaterIndex] = _obj; break;
            case -15:           mUnderwaterObjs[currentMUWaterIndex] = _obj; break;
            case -16:           rUnderwaterObjs[currentRUWaterIndex] = _obj; break;

            case 1:             lPlatformObjs[currentLPlatformIndex] = _obj; break;
            case 2:             mPlatformObjs[currentMPlatformIndex] = _obj; break;
            case 3:             rPlatformObjs[currentRPlatformIndex] = _obj; break;

            case 11:            smallCoinObjs[currentSmallCoinIndex] = _obj; break;
            case 12:            largeCoinObjs[currentLargeCoinIndex] = _obj; break;

            case 21:            waspObjs[currentWaspIndex] = _obj; break;
            case 22:            beeObjs[currentBeeIndex] = _obj; break;
            case 23:            fireObjs[currentFireIndex] = _obj; break;
            case 25:            flyTrapObjs[currentFlyTrapIndex] = _obj; break;
            case 26:            floorSpikeObjs[currentFloorSpikeIndex] = _obj; break;
            case 31:            birdObjs[currentBirdIndex] = _obj; break;
            case 32:            boulderObjs[currentBoulderIndex] = _obj; break;
            case 33:            snakeObjs[currentSnakeIndex] = _obj; break;
            case 41:            waterfallSoundObjs[currentWaterfallSoundIndex] = _obj; break;
        }
    }

    /// <summary>
    /// Advances the cursor by one and wraps to 0 at the pool size, e.g. a mid platform cursor at
    /// 199 moves to 200 and becomes 0.
    /// </summary>
    private void IncrementList(int _type)
    {
        switch (_type)
        {
            case -1:
                currentLGroundIndex++;
                if (currentLGroundIndex >= leftGroundPoolSize) { currentLGroundIndex -= leftGroundPoolSize; }
                break;
            case -2:
                currentMGroundIndex++;
                if (currentMGroundIndex >= midGroundPoolSize) { currentMGroundIndex -= midGroundPoolSize; }
                break;
            case -3:
                currentRGroundIndex++;
                if (currentRGroundIndex >= rightGroundPoolSize) { currentRGroundIndex -= rightGroundPoolSize; }
                break;

            case -4:
                currentLUGroundIndex++;
                if (currentLUGroundIndex >= leftUndergroundPoolSize) { currentLUGroundIndex -= leftUndergroundPoolSize; }
                break;
            case -5:
                currentMUGroundIndex++;
                if (currentMUGroundIndex >= midUndergroundPoolSize) { currentMUGroundIndex -= midUndergroundPoolSize; }
                break;
            case -6:
                currentRUGroundIndex++;
                if (currentRUGroundIndex >= rightUndergroundPoolSize) { currentRUGroundIndex -= rightUndergroundPoolSize; }
                break;

            case -11:
                currentLWaterIndex++;
                if (currentLWaterIndex >= leftWaterPoolSize) { currentLWaterIndex -= leftWaterPoolSize; }
                break;
            case -12:
                currentMWaterIndex++;
                if (currentMWaterIndex >= midWaterPoolSize) { currentMWaterIndex -= midWaterPoolSize; }
                break;
            case -13:
                currentRWaterIndex++;
                if (currentRWaterIndex >= rightWaterPoolSize) { currentRWaterIndex -= rightWaterPoolSize; }
                break;

            case -14:
                currentLUWaterIndex++;
                if (currentLUWaterIndex >= leftUnderwaterPoolSize) { currentLUWaterIndex -= leftUnderwaterPoolSize; }
                break;
            case -15:
                currentMUWaterIndex++;
                if (currentMUWaterIndex >= midUnderwaterPoolSize) { currentMUWaterIndex -= midUnderwaterPoolSize; }
                break;
            case -16:
                currentRUWaterIndex++;
                if (currentRUWaterIndex >= rightUnderwaterPoolSize) { currentRUWaterIndex -= rightUnderwaterPoolSize; }
                break;

            case 1:
                currentLPlatformIndex++;
                if (currentLPlatformIndex >= leftPlatformPoolSize) { currentLPlatformIndex -= leftPlatformPoolSize; }
                break;
            case 2:
                currentMPlatformIndex++;
                if (currentMPlatformIndex >= midPlatformPoolSize) { currentMPlatformIndex -= midPlatformPoolSize; }
                break;
            case 3:
                currentRPlatformIndex++;
                if (currentRPlatformIndex >= rightPlatformPoolSize) { currentRPlatformIndex -= rightPlatformPoolSize; }
                break;

            case 11:
                currentSmallCoinIndex++;
                if (currentSmallCoinIndex >= smallCoinPoolSize) { currentSmallCoinIndex -= smallCoinPoolSize; }
                break;
            case 12:
                currentLargeCoinIndex++;
                if (currentLargeCoinIndex >= largeCoinPoolSize) { currentLargeCoinIndex -= largeCoinPoolSize; }
                break;

            case 21:
                currentWaspIndex++;
                if (currentWaspIndex >= waspPoolSize) { currentWaspIndex -= waspPoolSize; }
                break;
            case 22:
                currentBeeIndex++;
                if (currentBeeIndex >= beePoolSize) { currentBeeIndex -= beePoolSize; }
                break;
            case 23:
                currentFireIndex++;
                if (currentFireIndex >= firePoolSize) { currentFireIndex -= firePoolSize; }
                break;
            case 41:
                currentWaterfallSoundIndex++;
                if (currentWaterfallSoundIndex >= waterfallSoundPoolSize) { currentWaterfallSoundIndex -= waterfallSoundPoolSize; }
                break;
            case 25:
                currentFlyTrapIndex++;
                if (currentFlyTrapIndex >= flyTrapPoolSize) { currentFlyTrapIndex -= flyTrapPoolSize; }
                break;
            case 26:
                currentFloorSpikeIndex++;
                if (currentFloorSpikeIndex >= floorSpikePoolSize) { currentFloorSpikeIndex -= floorSpikePoolSize; }
                break;
            case 31:
                currentBirdIndex++;
                if (currentBirdIndex >= birdPoolSize) { currentBirdIndex -= birdPoolSize; }
                break;
            case 32:
                currentBoulderIndex++;
                if (currentBoulderIndex >= boulderPoolSize) { currentBoulderIndex -= boulderPoolSize; }
                break;
            case 33:
                currentSnakeIndex++;
                if (currentSnakeIndex >= snakePoolSize) { currentSnakeIndex -= snakePoolSize; }
                break;
        }
    }

    /// <summary>
    /// Hands out the next object in rotation for a type and places it at _pos in local space; the
    /// cursor always advances, even if the object was created here.
    /// </summary>
    public GameObject GetGameObjectFromType(int _type, Vector3 _pos, Transform _parent = null)
    {
        GameObject obj = GetObjectFromList(_type);

        // An empty slot is filled on demand rather than failing, which only happens if Start has
        // not filled this pool.
        if (obj == null) // this is the worst possible system. since the take from the front of the list, it will not take the next waiting if the first is not ready
        {
            GameObject prefab = GetObjectPrefab(_type);
            if (prefab == null) { Debug.LogError("Null Object: " + _type); return null; } // key variable is incorrect
            // _parent is only used for newly created objects; pooled objects keep the parent they
            // were created under.
            Transform temp = _parent;
            if (_parent == null)
            {
                switch (_type)
                {
                    case -1: case -2: case -3: case -4: case -5: case -6: // ground
                    case -11: case -12: case -13: case -14: case -15: case -16: // water
                        temp = groundParent; break;
                    case 1: case 2: case 3: // platform
                        temp = platformParent; break;
                    case 11: case 12: // collectable
                        temp = collectableParent; break;
                    case 21: case 22: case 23: case 25: case 26: case 31: case 32: case 33: case 41: // obstacles / threat / background
                        temp = obstacleParent; break;
                }
            }
            obj = Instantiate(prefab, temp);
            AddNewObjectToPool(_type, obj);
        }
        else
        {
            // The rotation wraps regardless of use, so if more of one type are alive than the pool
            // size, a visible object gets moved; this only logs and reuses it anyway.
            if (obj.activeInHierarchy) { Debug.LogError("ActiveObjectBeingReused: " + _type); }
            obj.SetActive(true);
        }
        IncrementList(_type);

        // Requires a RectTransform on every pooled prefab, since positions are UI local positions.
        obj.GetComponent<RectTransform>().localPosition = _pos;

        return obj;
    }

    /// <summary>
    /// Compares by sprite reference against the center water ground prefab, so only that exact
    /// sprite counts.
    /// </summary>
    public bool IsWaterfallSprite(Sprite _otherSprite)
    {
        if (_otherSprite == groundCenterWaterPrefab.GetComponent<Image>().sprite)
        {
            return true;
        }
        return false;
    }
}
