using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace JungleFrenzy
{
    public class GenerateLevel : MonoBehaviour
    {
        public GameManager manager;
        public RectTransform gameElementParent;
        public GameObject groundParentObj;
        public GameObject platformParentObj;
        public GameObject startBackgroundParentObj;
        public GameObject playerObj;
        public SpriteAnim hudCoinSpriteAnim;
        GameObject signpostPrefab;
        public List<TextAsset> platformSegmentPrefabs;
        public List<GameObject> groundObjects;
        public List<GameObject> platformObjects;
        public List<GameObject> obstacleObjects;
        public List<GameObject> collectableObjects;
        public List<Sprite> underwaterFrames;
        public List<Sprite> chestFrames;
        GameObject signpostObj;
        GameObject signpostHighlightObj;
        bool waitForPlatformSec = true;
        bool waitForSign;

        public float distanceTravelled;
        [System.NonSerialized]
        public float startMoveSpeed = 3f;
        [System.NonSerialized]
        public float minMoveSpeed = 5f;
        [System.NonSerialized]
        public float maxMoveSpeed = 10f;
        [System.NonSerialized]
        public float xDistChangeMoveSpeed = 0.1f;
        [System.NonSerialized]
        public float signpostDist = 500f;
        int currentSignVal;
        int prevSeg;

        public float moveSpeed = 5f;
        float distBeforeNextPlatformSpawn = 200f;
        #region debug
        [System.NonSerialized]
        public bool debugForceSegment;
        [System.NonSerialized]
        public int debugForceSegmentNumber;
        #endregion
        Coroutine spawnPlatformCoroutine;
        Coroutine spawnSignpostCoroutine;
        public List<GroundType> nextGroundType;
        public struct GroundType
        {
            public GroundTypes type;
            public string height;
        }
        public enum GroundTypes
        {
            LeftGrass,
            CenterGrass,
            RightGrass,
            LeftWater,
            CenterWater,
            RightWater
        }
        const float resetXDist = 10000f;
        const float groundPlatformStartXPos = -680f;
        const float groundPlatformWidth = 200f;
        const float groundPlatformHeight = 100f;
        const float groundPlayformYOffset = 25f;
        void Start()
        {
            groundObjects = new List<GameObject>();
            platformObjects = new List<GameObject>();
            obstacleObjects = new List<GameObject>();
            nextGroundType = new List<GroundType>();
            string resourcesBaseDir = "Games/JungleFrenzy/Prefabs/";
            signpostPrefab = (GameObject)Resources.LoadAsync(resourcesBaseDir + "Signpost").asset;
        }
        void ResetVariables()
        {
            distanceTravelled = 0;
            // The first segment is due after one tile width instead of the usual 200 plus gap.
            distBeforeNextPlatformSpawn = groundPlatformWidth; //1 platform width because the first platform will be the 1st short platform
            nextGroundType.Clear();
            waitForPlatformSec = true;
            waitForSign = false;
            moveSpeed = minMoveSpeed;
            currentSignVal = 0;
            prevSeg = 0;
            if (signpostObj != null) signpostObj.SetActive(false);
            if (signpostHighlightObj != null) signpostHighlightObj.SetActive(false);
            if(spawnPlatformCoroutine != null)
            {
                StopCoroutine(spawnPlatformCoroutine);
                spawnPlatformCoroutine = null;
            }
        }
        public void CreateStartScreen()
        {
            ResetVariables();
            playerObj.SetActive(true);
            startBackgroundParentObj.SetActive(true);
            // Enough tiles to cover the screen plus three spare, starting left of zero. Each
            // column has one top tile and two fill tiles.
            int amount = (int)(Screen.width / groundPlatformWidth) + 3;
            for (int i = 0; i < amount; i++)
            {
                float xValue = groundPlatformStartXPos + (groundPlatformWidth * i);
                groundObjects.Add(ObjectPool.Instance.GetGameObjectFromType((int)ObjectTypes.GrassCenterTop, new Vector3(xValue, groundPlatformHeight * 0.75f, 0f)));
                groundObjects.Add(ObjectPool.Instance.GetGameObjectFromType((int)ObjectTypes.GrassCenter, new Vector3(xValue, (groundPlatformHeight * 0) - groundPlayformYOffset, 0f)));
                groundObjects.Add(ObjectPool.Instance.GetGameObjectFromType((int)ObjectTypes.GrassCenter, new Vector3(xValue, (groundPlatformHeight * -1) - groundPlayformYOffset, 0f)));
            }
        }
        void SpawnGround(bool removeOldPlatform = true)
        {
            // New ground goes one tile width right of the last ground object. The last entry is
            // always a top tile, because fills are added first.
            float xValue = groundObjects[groundObjects.Count - 1].GetComponent<RectTransform>().localPosition.x;
            xValue += groundPlatformWidth;
            int type = (int)ObjectTypes.GrassCenterTop;
            int fillType = (int)ObjectTypes.GrassCenter;
            var randomWaterSpot = false;
            int height = 1;
            if (nextGroundType != null  && nextGroundType.Count > 0)
            {
                waitForPlatformSec = true;
                // Height is kept as text and parsed here, so a bad height in a segment file only
                // fails when that tile is reached.
                height = int.Parse(nextGroundType[0].height);

                switch(nextGroundType[0].type)
                {
                    case GroundTypes.LeftGrass:
                        type = (int)ObjectTypes.GrassLeftTop;
                        fillType = (int)ObjectTypes.GrassLeft;
                        break;
                    case GroundTypes.CenterGrass:
                        type = (int)ObjectTypes.GrassCenterTop;
                        fillType = (int)ObjectTypes.GrassCenter;
                        break;
                    case GroundTypes.RightGrass:
                        type = (int)ObjectTypes.GrassRightTop;
                        fillType = (int)ObjectTypes.GrassRight;
                        break;
                    case GroundTypes.LeftWater:
                        type = (int)ObjectTypes.WaterLeftTop;
                        fillType = (int)ObjectTypes.WaterLeft;
                        break;
                    case GroundTypes.CenterWater:
                        type = (int)ObjectTypes.WaterCenterTop;
                        fillType = (int)ObjectTypes.WaterCenter;
                        randomWaterSpot = true;
                        break;
                    case GroundTypes.RightWater:
                        type = (int)ObjectTypes.WaterRightTop;
                        fillType = (int)ObjectTypes.WaterRight;
                        break;
                    default:
                        type = (int)ObjectTypes.GrassCenterTop;
                        break;
                }
                nextGroundType.RemoveAt(0);
            }
            var ground = ObjectPool.Instance.GetGameObjectFromType(type, new Vector3(xValue, (groundPlatformHeight * height) - groundPlayformYOffset, 0f));
            // The top tile uses the signed height, but the fill below it uses the absolute value.
            // A negative height therefore puts the top below the base line, while the fill column
            // still counts down from |height|.
            height = Mathf.Abs(height);
            // This lays height+1 fill tiles below the top, reaching one tile under y 0 so that no
            // gap shows at the bottom. With height 1, fills go at y 0 and -100 (before the
            // offset).
            for (int h = 1; h <= (height+1); h++)
            {
                var platform = ObjectPool.Instance.GetGameObjectFromType(fillType, new Vector3(xValue, (groundPlatformHeight * (height - h)) - groundPlayformYOffset, 0f));
                if (randomWaterSpot)
                {
                    var anim = platform.GetComponent<SpriteAnim>();
                    if(anim == null) anim = platform.AddComponent<SpriteAnim>();
                    anim.paused = false;
                    // Only centre water tiles get the looping underwater animation. The frame rate
                    // is -360/6 = -60.
                    StartCoroutine(anim.PlayAnim(underwaterFrames, -360f / 6, true));
                }
                groundObjects.Add(platform);
            }
            // Centre water tops are also listed as obstacles so they can hurt the player.
            // WrapXPositions skips them in the obstacle pass because the ground pass has already
            // moved them.
            if (type == (int)ObjectTypes.WaterCenterTop)
            {
                obstacleObjects.Add(ground);
            }
            groundObjects.Add(ground);
        }
        void DestroyListObjs(List<GameObject> listObjs)
        {
            for (int i = 0; i < listObjs.Count; i++)
            {
                // Destroyed objects are dropped. The index is stepped back after RemoveAt so the
                // next element is not skipped.
                if (listObjs[i] == null)
                {
                    listObjs.RemoveAt(i);
                    i--;
                }
                else if (listObjs[i].GetComponent<RectTransform>().localPosition.x + gameElementParent.localPosition.x < Screen.width * -1)
                {
                    listObjs[i].SetActive(false);
                    listObjs.RemoveAt(i);
                    i--;
                }
            }
        }
        void DestroyObjectsWhenOffscreen()
        {
            DestroyListObjs(groundObjects);
            DestroyListObjs(platformObjects);
            DestroyListObjs(obstacleObjects);
            DestroyListObjs(collectableObjects);
        }
        float CreatePlatformFromText(string data)
        {
            float minX = Mathf.Infinity;
            float maxX = Mathf.NegativeInfinity;
            data = data.Trim(' ');
            // Each record has the form "type,x,y". Type 0 places nothing and only widens the
            // measured span, so a file can mark a segment's extent without an object.
            string[] objects = data.Split(new char[]{'_'}, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < objects.Length; i++)
            {
                string[] splitStr = objects[i].Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
                int objType = int.Parse(splitStr[0]);
                float xValue = float.Parse(splitStr[1]);
                float yValue = float.Parse(splitStr[2]);
                // The segment x values are relative. Taking away the parent's scroll offset turns
                // them into parent-local space. Adding 0.6 of the screen width plus 2.1 ground
                // widths places them just past where new ground is laid.
                xValue += -gameElementParent.localPosition.x;
                xValue += Screen.width * 0.6f;
                xValue += groundPlatformWidth * 2.1f; //2 platform lengths off screen + 10%;
                if (objType == 0)
                {
                    if (xValue < minX) minX = xValue;
                    if (xValue > maxX) maxX = xValue;
                }
                else
                {
                    var obj = ObjectPool.Instance.GetGameObjectFromType(objType, new Vector3(xValue, yValue - groundPlayformYOffset));
                    switch(objType)
                    {
                        case (int)ObjectTypes.PlatformWood:
                        case (int)ObjectTypes.PlatformWoodShort:
                        case (int)ObjectTypes.PlatformWoodMedium:
                            platformObjects.Add(obj);
                            if (xValue < minX) minX = xValue;
                            if (xValue > maxX) maxX = xValue;
                            break;
                        case (int)ObjectTypes.Coin:
                            obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                            obj.GetComponent<Collider2D>().enabled = true;
                            if(obj.GetComponent<SpriteAnim>() != null) obj.GetComponent<SpriteAnim>().paused = false;
                            if (obj.GetComponent<MonsterWobble>() != null) obj.GetComponent<MonsterWobble>().enabled = true;
                            collectableObjects.Add(obj);
                            break;
                        case (int)ObjectTypes.GemCollectable:
                            obj.transform.localScale = Vector3.one;
                            obj.GetComponent<Collider2D>().enabled = true;
                            if(obj.GetComponent<SpriteAnim>() != null) obj.GetComponent<SpriteAnim>().paused = false;
                            if (obj.GetComponent<MonsterWobble>() != null) obj.GetComponent<MonsterWobble>().enabled = true;
                            collectableObjects.Add(obj);
                            break;
                        case (int)ObjectTypes.Fire:
                        case (int)ObjectTypes.FlyTrap:
                        case (int)ObjectTypes.FloorSpikes:
                        case (int)ObjectTypes.WaterfallSound:
                            obstacleObjects.Add(obj);
                            break;
                        case (int)ObjectTypes.Wasp:
                        case (int)ObjectTypes.Bees:
                        case (int)ObjectTypes.Bird:
                        case (int)ObjectTypes.Snake:
                            obj.GetComponent<BobUIElement>().StartSet();
                            obstacleObjects.Add(obj);
                            break;
                        case (int)ObjectTypes.Boulder:
                            obstacleObjects.Add(obj);
                            break;
                        default:
                            break;
                    }
                }
            }
            // If a segment has no platforms and no type-0 markers, its width is 0 instead of
            // infinity.
            if (minX == Mathf.Infinity || maxX == Mathf.NegativeInfinity) return 0f;

            return maxX - minX;
        }
        void CreateNextGroundList(string groundList)
        {
            // Each entry is a two-letter kind code followed by a height, for example "GC1" or
            // "wl-1". An unknown code leaves the default LeftGrass. Entries shorter than two
            // characters throw an exception.
            string[] splitBySeg = groundList.Split(new char[]{','});
            for (int i = 0; i < splitBySeg.Length; i++)
            {
                GroundType curr;
                curr = new GroundType();
                string segType = splitBySeg[i].Substring(0, 2);
                string segHeight = splitBySeg[i].Substring(2);
                switch(segType.ToUpper().Trim(' '))
                {
                    case "GC":
                        curr.type = GroundTypes.CenterGrass;
                        break;
                    case "GL":
                        curr.type = GroundTypes.LeftGrass;
                        break;
                    case "GR":
                        curr.type = GroundTypes.RightGrass;
                        break;
                    case "WL":
                        curr.type = GroundTypes.LeftWater;
                        break;
                    case "WC":
                        curr.type = GroundTypes.CenterWater;
                        break;
                    case "WR":
                        curr.type = GroundTypes.RightWater;
                        break;
                }
                curr.height = segHeight;
                nextGroundType.Add(curr);
            }
        }
        void SpawnPlatform()
        {
            // Draws from one fewer index than there are segments, then shifts any pick at or above
            // the previous one up by one, so the same segment never comes twice in a row. With 5
            // segments and prevSeg 2, a roll of 0..3 maps to 0, 1, 3, 4. This needs at least two
            // segments.
            int platformSeg = Random.Range(0, platformSegmentPrefabs.Count - 1);
            // The shift happens before the debug override, so prevSeg records the random pick and
            // not the forced segment.
            if (platformSeg >= prevSeg) platformSeg++;
            prevSeg = platformSeg;
            if (debugForceSegment)
            {
                platformSeg = debugForceSegmentNumber;
            }
            Debug.Log("Seg: " + (platformSeg + 1));
            float xValue = groundObjects[groundObjects.Count - 1].GetComponent<RectTransform>().localPosition.x;
            string wholeText = platformSegmentPrefabs[platformSeg].text;
            string[] parsedSegSplit = wholeText.Split(new char[]{'_'}, System.StringSplitOptions.RemoveEmptyEntries);
            string nextGroundStr = parsedSegSplit[0];
            nextGroundType.Clear();
            CreateNextGroundList(nextGroundStr);
            
            // The first '_'-separated field is the ground list and the rest are object records.
            // They are joined back with '_' so that CreatePlatformFromText can split them again.
            // Each segment file must hold at least two fields.
            string remainingObjsText = parsedSegSplit[1] + "_";
            for (int i = 2; i < parsedSegSplit.Length; i++)
            {
                remainingObjsText += parsedSegSplit[i];
                remainingObjsText += "_";
            }
            waitForPlatformSec = false;
            spawnPlatformCoroutine = StartCoroutine(StartPlatformSpawnAfterGround(remainingObjsText));
        }
        IEnumerator StartPlatformSpawnAfterGround(string platformStr)
        {
            while(!waitForPlatformSec) yield return null;
            if (platformStr != null)
            {
                float _distLength = CreatePlatformFromText(platformStr); //creates objects and returns length
                // The next segment starts 600 units after this one's width, so a segment with no
                // platforms or markers (width 0) still leaves a 600 unit gap.
                distBeforeNextPlatformSpawn = _distLength + 600f;
            }
            else
            {
                distBeforeNextPlatformSpawn = 0;
            }
            // spawnPlatformCoroutine stays non-null for this short delay, and Update will not
            // start another segment until it clears.
            yield return new WaitForSeconds(0.2f);
            spawnPlatformCoroutine = null;
        }
        float DeltaTimeOffset()
        {
            // Scales per-frame movement so that 70 fps equals one step per frame.
            return Time.deltaTime * 70;
        }
        void ProcessRunning()
        {
            Vector3 currPos = gameElementParent.localPosition;
            currPos.x -= moveSpeed * Time.timeScale * DeltaTimeOffset();
            gameElementParent.localPosition = currPos;
        }
        /// <summary>
        /// Once the scroll offset passes -10000, it is reset to 0 and the same offset is added to
        /// every tracked object, so their positions on screen stay the same while floats stay
        /// small. Any object not in these lists would jump.
        /// </summary>
        void WrapXPositions()
        {
            startBackgroundParentObj.SetActive(false);
            float originalXPos = gameElementParent.localPosition.x;
            var gameElemetParentPos = gameElementParent.localPosition;
            gameElemetParentPos.x = 0;
            gameElementParent.localPosition = gameElemetParentPos;
            for (int i = 0; i < groundObjects.Count; i++)
            {
                if (groundObjects[i] == null) continue;
                var platform = groundObjects[i].GetComponent<RectTransform>();
                var pos = platform.localPosition;
                pos.x += originalXPos;
                platform.localPosition = pos;
            }
            for (int i = 0; i < platformObjects.Count; i++)
            {
                if (platformObjects[i] == null) continue;
                var platform = platformObjects[i].GetComponent<RectTransform>();
                var pos = platform.localPosition;
                pos.x += originalXPos;
                platform.localPosition = pos;
            }
            for (int i = 0; i < obstacleObjects.Count; i++)
            {
                if (obstacleObjects[i] == null) continue;
                if(groundObjects.Contains(obstacleObjects[i])) continue; //already setup
                var obstacle = obstacleObjects[i].GetComponent<RectTransform>();
                var pos = obstacle.localPosition;
                pos.x += originalXPos;
                obstacle.localPosition = pos;
            }
            // Unlike the other lists, collectables are not checked for null here.
            for (int i = 0; i < collectableObjects.Count; i++)
            {
                var coin = collectableObjects[i].GetComponent<RectTransform>();
                var pos = coin.localPosition;
                pos.x += originalXPos;
                coin.localPosition = pos;
            }
            if (signpostObj != null)
            {
                var dispTextPos = signpostObj.GetComponent<RectTransform>().localPosition;
                dispTextPos.x += originalXPos;
                signpostObj.GetComponent<RectTransform>().localPosition = dispTextPos;
                
                dispTextPos = signpostHighlightObj.GetComponent<RectTransform>().localPosition;
                dispTextPos.x += originalXPos;
                signpostHighlightObj.GetComponent<RectTransform>().localPosition = dispTextPos;
            }
        }
        void UpdateMoveSpeed()
        {
            // Speed grows by 0.0001 per unit travelled, starting from startMoveSpeed, and is
            // clamped to min..max. From 3 it reaches the minimum of 5 at 20000 units and the
            // maximum of 10 at 70000 units.
            moveSpeed = startMoveSpeed + (distanceTravelled * xDistChangeMoveSpeed * 0.001f);
            moveSpeed = Mathf.Clamp(moveSpeed, minMoveSpeed, maxMoveSpeed);
        }
        IEnumerator SpawnSignpost(float distVan)
        {
            // Waits a frame first, so Update has stored this coroutine before the end below clears
            // it; a body that ran straight through would leave it set and block every later sign.
            yield return null;
            while(ObjectPool.Instance.IsWaterfallSprite(groundObjects[groundObjects.Count - 1].GetComponent<Image>().sprite)) yield return new WaitForSeconds(0.1f);
            waitForSign = true;
            // Records which signpost multiple is now shown. Until this runs, Update keeps seeing a
            // higher multiple, which is why a second start is blocked while the coroutine is
            // pending.
            currentSignVal = (int)(distVan / signpostDist);
            if (signpostObj == null)
            {
                signpostObj = Instantiate(signpostPrefab, groundParentObj.transform);
                signpostHighlightObj = signpostObj.transform.GetChild(3).gameObject;
                // The highlight is moved under the scrolling parent as its first child, so it
                // draws behind the course yet still scrolls. Because of this, WrapXPositions
                // shifts it on its own.
                signpostHighlightObj.transform.SetParent(gameElementParent.transform);
                signpostHighlightObj.transform.SetAsFirstSibling();
            }
            else
            {
                signpostObj.SetActive(true);
            }
            signpostObj.transform.SetAsLastSibling();
            ToggleSignReached(false);
            float xValue = groundObjects[groundObjects.Count - 1].GetComponent<RectTransform>().localPosition.x;
            float yValue = groundObjects[groundObjects.Count - 1].GetComponent<RectTransform>().localPosition.y;
            yValue += groundPlatformHeight;
            Vector3 spawnPos = new Vector3(xValue, yValue, 0f);
            signpostObj.GetComponent<RectTransform>().localPosition = spawnPos;
            var spawnPix = signpostObj.GetComponent<RectTransform>().position;
            spawnPix.y -= 10;
            signpostHighlightObj.GetComponent<RectTransform>().position = spawnPix;

            string distStr = string.Empty;
            // Thresholds: 1e9 is "B", 1e6 is "M" and 1e4 is "K". Below 10000 the full number is
            // shown, so 12345 reads "12 K".
            if(distVan >= (1000f * resetXDist * 100))
            {
                distStr = (distVan / (1000f * resetXDist * 100)).ToString("n0") + " B";
            }
            else if(distVan >= (1000f * resetXDist / 10))
            {
                distStr = (distVan / (1000f * resetXDist / 10)).ToString("n0") + " M";
            }
            else if(distVan >= resetXDist)
            {
                distStr = (distVan / 1000f).ToString("n0") + " K";
            }
            else
            {
                distStr = distVan.ToString("n0");
            }
            signpostObj.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = distStr;
            spawnSignpostCoroutine = null;
        }
        bool ProcessUpdate()
        {
            if (!PlayerController.isInit) return false;
            if (manager == null || !manager.started) return false;
            if (manager.paused) return false;

            return true;
        }
        void Update()
        {
            if (!ProcessUpdate()) return;
            distanceTravelled += moveSpeed * Time.timeScale * DeltaTimeOffset();
            if (gameElementParent.localPosition.x < resetXDist * -1)
            {
                WrapXPositions();
            }
            UpdateMoveSpeed();
            // Half a screen width is added so the sign is judged by the view's centre rather than
            // the player's start.
            float distVanity = GameManager.Instance.DistToVanity(distanceTravelled + (Screen.width * 0.5f));
            if((int)(distVanity / signpostDist) > currentSignVal && spawnSignpostCoroutine == null)
            {
                spawnSignpostCoroutine = StartCoroutine(SpawnSignpost(distVanity));
            }
            if (waitForSign && signpostObj != null)
            {
                float playerX = playerObj.GetComponent<RectTransform>().position.x;
                float playerWidth = playerObj.GetComponent<RectTransform>().rect.width;
                float signX = signpostObj.GetComponent<RectTransform>().position.x;
                // The sign counts as reached once the player's pivot plus an eighth of its width
                // passes the sign's pivot.
                if (playerX + (playerWidth * 0.125f) > signX)
                {
                    waitForSign = false;
                    manager.PlayDistanceReachedSound();
                    ToggleSignReached(true);
                }
            }

            if (groundObjects != null && groundObjects.Count > 0)
            {
                float xMostGround = groundObjects[groundObjects.Count - 1].GetComponent<RectTransform>().localPosition.x;
                float gameElementXOffset = gameElementParent.localPosition.x;
                // New ground is laid while the rightmost tile is still inside 0.6 of the screen
                // width. This is at most one tile per frame.
                if ((xMostGround + gameElementXOffset) < Screen.width * 0.6f)
                {
                    SpawnGround();
                }
            }
            distBeforeNextPlatformSpawn -= moveSpeed * Time.timeScale * DeltaTimeOffset();
            if (distBeforeNextPlatformSpawn <= 0 && spawnPlatformCoroutine == null)
            {
                SpawnPlatform();
            }

            // Scrolling and cleanup run last, after spawns have read the same frame's offset.
            ProcessRunning();
            DestroyObjectsWhenOffscreen();
        }
        void ToggleSignReached(bool _enable)
        {
            signpostHighlightObj.SetActive(_enable);
            signpostObj.transform.GetChild(3).gameObject.SetActive(_enable);
            var chestSpriteAnim = signpostObj.transform.GetChild(4).GetComponent<SpriteAnim>();
            if(_enable)
            {
                StartCoroutine(chestSpriteAnim.PlayAnim(chestFrames, 120f, false));
                // Ten bonus coins fly to the score icon, each starting 0.1 s later than the one
                // before. Every coin adds score with a staggered delay. Their colliders are off,
                // so the player cannot collect them again.
                for(int i = 0; i < 10; i++)
                {
                    var coin = ObjectPool.Instance.GetGameObjectFromType((int)ObjectTypes.GemCollectable, chestSpriteAnim.transform.position + new Vector3(-25f,50f,0f));
                    // The coin is parented to the chest first so it can be placed in the chest's
                    // local space. It is then moved under the platform parent so it scrolls and
                    // gets wrapped.
                    coin.transform.SetParent(chestSpriteAnim.transform.parent);
                    collectableObjects.Add(coin);
                    coin.transform.localPosition = chestSpriteAnim.transform.localPosition + new Vector3(-25f, 50f, 0f);
                    coin.transform.SetParent(platformParentObj.transform);
                    coin.GetComponent<BoxCollider2D>().enabled = false;
                    var collectable = coin.GetComponent<Collectable>();
                    collectable.StopIdleAnim();
                    collectable.StartAnim(manager.scoreIcon.position, Vector3.one * 0.6f, 0.8f + i*0.1f);
                    GameManager.Instance.AddScore(2, 50, 0.7f + i*0.075f);
                }
            }
            else
            {
                // Hiding the reward resets the chest to its closed first frame.
                chestSpriteAnim.GetComponent<Image>().sprite = chestFrames[0];
            }
        }
        public void ToggleObstacleMovement(bool _enabled)
        {
            for (int i = 0; i < obstacleObjects.Count; i++)
            {
                if (obstacleObjects[i] == null) continue;
                var spriteSound = obstacleObjects[i].GetComponent<SpriteSound>();
                if(spriteSound != null)
                {
                    spriteSound.paused = !_enabled;
                    SoundManager.Instance.PauseSound(spriteSound.sound, !_enabled);
                }
                var wobble = obstacleObjects[i].GetComponent<MonsterWobble>();
                if(wobble != null) wobble.enabled = _enabled;
                var moveObj = obstacleObjects[i].GetComponent<MoveObject>();
                if(moveObj != null) moveObj.enabled = _enabled;
                var bobUi = obstacleObjects[i].GetComponent<BobUIElement>();
                if(bobUi != null) bobUi.enabled = _enabled;
                var spriteAnim = obstacleObjects[i].GetComponent<SpriteAnim>();
                if(spriteAnim != null) spriteAnim.paused = !_enabled; 
                // The spinner and its particle effect are expected at child indices 0 and 1.
                if (obstacleObjects[i].transform.childCount > 0)
                {
                    var spinner = obstacleObjects[i].transform.GetChild(0).GetComponent<RotateSpinner>();
                    if (spinner != null) spinner.enabled = _enabled;
                    if (obstacleObjects[i].transform.childCount > 1)
                    {
                        var particle = obstacleObjects[i].transform.GetChild(1).GetComponent<ParticleSystem>();
                        if (particle != null)
                        {
                            if (_enabled)
                                particle.Play();
                            else
                                particle.Pause();
                        }

                    }
                }
            }
        }
        public void ToggleCollectableAnims(bool _enabled)
        {
            if(hudCoinSpriteAnim != null)
                hudCoinSpriteAnim.paused = !_enabled;
            for (int i = 0; i < collectableObjects.Count; i++)
            {
                if (collectableObjects[i] == null) continue;
                var spriteSound = collectableObjects[i].GetComponent<SpriteSound>();
                if(spriteSound != null)
                {
                    SoundManager.Instance.PauseSound(spriteSound.sound, !_enabled);
                }
                var spriteAnim = collectableObjects[i].GetComponent<SpriteAnim>();
                if(spriteAnim != null)
                {
                    spriteAnim.paused = !_enabled;
                }
            }
        }
        public void ToggleWaterAnim(bool _enabled)
        {
            for (int i = 0; i < groundObjects.Count; i++)
            {
                if (groundObjects[i] == null) continue;
                var spriteAnim = groundObjects[i].GetComponent<SpriteAnim>();
                if(spriteAnim != null)
                {
                    spriteAnim.paused = !_enabled;
                }
            }
        }
        public void TogglePlayerVisualMovement(bool _enabled)
        {
            playerObj.GetComponent<SpriteAnim>().paused = !_enabled;
        }
        public void ToggleSignParticleMovement(bool _enabled)
        {
            if (signpostObj != null)
            {
                if(_enabled)
                    signpostObj.transform.GetChild(3).GetComponent<ParticleSystem>().Play();
                else
                    signpostObj.transform.GetChild(3).GetComponent<ParticleSystem>().Pause();
            }
        }
    }
}
