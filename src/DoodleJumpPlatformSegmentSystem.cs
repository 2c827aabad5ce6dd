using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System;

public class DoodleJumpPlatformSegmentSystem : MonoBehaviour
{
    public enum PlatformType
    {
        NORMAL, //0
		NORMAL_WITH_SPRING, //1
		MOVING,
		MOVING_WITH_SPRING,
		NORMAL_WITH_ROCKET,
		MOVING_WITH_ROCKET,
		NORMAL_WITH_STATIC_ENEMY, //6
		BROKEN, //7
        BROKEN_WITH_ROCKET,
		DISAPPEAR,
		EXPLODE,
		NORMAL_WITH_SHIELD,
		MOVING_WITH_SHIELD,
		BROKEN_WITH_SHIELD,
		NORMAL_WITH_MOVING_ENEMY,
		MOVING_WITH_MOVING_ENEMY,
		DISAPPEAR_BROKEN,
		DISAPPEAR_BROKEN_WITH_ROCKET,
		DISAPPEAR_BROKEN_WITH_SHIELD
    }

	public enum SegmentType
	{
		NORMAL,
		MOVING,
		NORMAL_MOVING_MIXED,
		DISAPPEAR,
		EXPLODE
	}

    public DoodleJumpGame gameManager;

    public Sprite platformNormal;
    public Sprite platformBroken;

    public List<DoodleJumpColourUnit.PlatformColourData> platformColours;
    public List<DoodleJumpEnemy.EnemyCollisionAndSpriteInfo> collisionAndSpriteReferences;

    private Dictionary<string, PlatformType> platformTypesReferences;

	private SegmentType segmentTypeForSegmentBlock;

	private int previousSegmentNumberThatContainsPowerup = -1;
	private int previousSegmentNumberThatContainsEnemies = -1;

	private int previousSegmentWhenSegmentChoiceMade = -1;
    
	public void ResetPlatformSegmentSystem()
	{
		segmentTypeForSegmentBlock = SegmentType.NORMAL;

		previousSegmentNumberThatContainsPowerup = -1;
		previousSegmentNumberThatContainsEnemies = -1;

		previousSegmentWhenSegmentChoiceMade = -1;

		platformTypesReferences.Clear();
	}

	
	private Vector3 GetRandomPositionForPlatform(int segmentLevel, int platformCurrentSpawnCount, int numberOfPlatformsInSegment, Rect playArea)
    {
        // Float Random.Range includes both ends; both limits are shifted right by 10, giving for
        // width 800 a range of -390 to 410.
        float xValue = UnityEngine.Random.Range(-playArea.width / 2 + 10, playArea.width / 2 + 10);     //some offset is needed to spawn the platforms inside the screen
        
        float yOffset = segmentLevel * playArea.height;

        // The fraction starts at 1/n rather than 0, so no platform sits on the segment's lower
        // edge and the last one lands on its upper edge. Example: with 4 platforms the fractions
        // are 0.25, 0.5, 0.75 and 1.
        float lerper = (platformCurrentSpawnCount + 1) / ((float)numberOfPlatformsInSegment);

        // Both ends are shifted by segmentLevel * height, so each segment covers its own
        // screen-high band; for height 1000 at level 2 the range is 1500 to 2500.
        float yValue = Mathf.Lerp((-playArea.height / 2 + (segmentLevel * playArea.height)), playArea.height / 2 + yOffset, lerper);
        
        return new Vector3(xValue, yValue, 0);
    }
    
    public void SpawnScreenSegment(int minNumberOfPlatforms, int maxNumberOfPlatforms, int segmentLevel, Rect playArea)
    {
		// A segment type is chosen for the first segment and then kept for a block of two levels;
		// for example a choice at level 4 is reused for level 5 and replaced at level 6.
		if (previousSegmentWhenSegmentChoiceMade == -1 || segmentLevel - previousSegmentWhenSegmentChoiceMade >= 2)
		{
			segmentTypeForSegmentBlock = GetSegmentTypeForLevel(gameManager.GetPoints(), segmentLevel);
		}
        
		List<Transform> platformSegmentTransforms = new List<Transform>();

		// Random.Range with int arguments excludes the maximum, so the count runs from min to max
		// - 1; if both are equal the result is min.
		int numberOfPlatforms = UnityEngine.Random.Range(minNumberOfPlatforms, maxNumberOfPlatforms);
		int currentNumberOfPlatforms = 0;

		int currentNumOfEnemiesInSegment = 0;
		int currentNumOfPowerUpsInSegment = 0;

		int enemyMaxNumber = GetEnemyMaxNumber();
        
        // Each pass counts one platform whether or not the pool returned one, so this loop
        // always ends after numberOfPlatforms passes; if numberOfPlatforms is 0 it never runs.
        while (currentNumberOfPlatforms != numberOfPlatforms)
        {
            int numberOfPlatformsHasChance = 1; //choose if platform will be created or not
            
            Vector3 position = GetRandomPositionForPlatform(segmentLevel, currentNumberOfPlatforms, numberOfPlatforms, playArea);

            if (numberOfPlatformsHasChance == 1 )
            {
                Transform selectedTransform = gameManager.GetPlatformFromPool();
                
                if (selectedTransform != null)
                {
					switch (segmentTypeForSegmentBlock)
					{
						case SegmentType.NORMAL:
							PlatformType platformType = PlatformType.NORMAL;

							if (segmentLevel > 5)
							{
								// Weights 80 and 10 give a spring about one time in nine, assuming
								// the utility picks in proportion to the weights.
								platformType = SolriVioUtility.ObjectRandomChance<PlatformType>(new PlatformType[] { PlatformType.NORMAL, PlatformType.NORMAL_WITH_SPRING }, new float[] { 80, 10 });
							}

							SetUpPlatform(selectedTransform, platformType, position, segmentLevel);
							break;
						case SegmentType.MOVING:
							PlatformType movingPlatformType = PlatformType.MOVING;

							if (segmentLevel > 5)
							{
								movingPlatformType = SolriVioUtility.ObjectRandomChance<PlatformType>(new PlatformType[] { PlatformType.MOVING, PlatformType.MOVING_WITH_SPRING }, new float[] { 80, 10 });
							}

							SetUpPlatform(selectedTransform, movingPlatformType, position, segmentLevel);
							break;
						case SegmentType.NORMAL_MOVING_MIXED:
							PlatformType mixedPlatformType = SolriVioUtility.ObjectRandomChance<PlatformType>(new PlatformType[] { PlatformType.NORMAL, PlatformType.MOVING }, new float[] { 60, 40 });

							if (mixedPlatformType == PlatformType.NORMAL)
							{
								if (segmentLevel > 5)
								{
									mixedPlatformType = SolriVioUtility.ObjectRandomChance<PlatformType>(new PlatformType[] { PlatformType.NORMAL, PlatformType.NORMAL_WITH_SPRING }, new float[] { 80, 10 });
								}
							}
							else if(mixedPlatformType == PlatformType.MOVING)
							{
								if (segmentLevel > 5)
								{
									mixedPlatformType = SolriVioUtility.ObjectRandomChance<PlatformType>(new PlatformType[] { PlatformType.MOVING, PlatformType.MOVING_WITH_SPRING }, new float[] { 80, 10 });
								}
							}

							SetUpPlatform(selectedTransform, mixedPlatformType, position, segmentLevel);
							break;
						case SegmentType.DISAPPEAR:
							SetUpPlatform(selectedTransform, PlatformType.DISAPPEAR, position, segmentLevel);
							break;
						case SegmentType.EXPLODE:
							SetUpPlatform(selectedTransform, PlatformType.EXPLODE, position, segmentLevel);
							break;
					}
                }
                else
                {
                    Debug.LogError("CAN'T SELECT PLATFORM FROM POOL");
                }

				// Only a transform returned by the pool is added; the later loops read
				// .name from these entries.
				if (selectedTransform != null)
				{
					platformSegmentTransforms.Add(selectedTransform);
				}
				currentNumberOfPlatforms++;
            }
        }

		if(segmentTypeForSegmentBlock == SegmentType.NORMAL || segmentTypeForSegmentBlock == SegmentType.NORMAL_MOVING_MIXED)
		{
			// Extra broken platforms are placed beside existing ones, only in the normal and mixed
			// segment types.
			int numberOfBrokenPlatformsForSegment = UnityEngine.Random.Range(gameManager.GetMinNumberAdditionalBrokenPlatformsInSegment(), gameManager.GetMaxNumberAdditionalBrokenPlatformsInSegment());

			List<Transform> alreadyPickedPlatforms = new List<Transform>();

			for (int i = 0; i < numberOfBrokenPlatformsForSegment; i++)
			{
				Transform platformToBeBroken = PickPlatformForBrokenProcess(platformSegmentTransforms, alreadyPickedPlatforms);

				// Only names built for NORMAL start with "NormalPlatform", so spring and moving
				// platforms are skipped; a null means every platform has already been picked.
				if (platformToBeBroken != null && platformToBeBroken.name.Contains("NormalPlatform"))
				{
					Vector3 brokenPlatformNewPlacement = Vector3.zero;

					//X
					if (platformToBeBroken.localPosition.x < 0)
					{
						brokenPlatformNewPlacement.x = platformToBeBroken.localPosition.x + 300;
					}
					else
					{
						brokenPlatformNewPlacement.x = platformToBeBroken.localPosition.x - 300;
					}

					//Y
					brokenPlatformNewPlacement.y = platformToBeBroken.localPosition.y;

					Transform brokenPlatform = gameManager.GetPlatformFromPool();

					PlatformType typeOfBrokenPlatformToBeSelected = PlatformType.BROKEN;

					if (brokenPlatform != null)
					{
						// Below 30000 points the extra platform uses the DISAPPEAR_BROKEN type,
						// above it the BROKEN type.
						if(gameManager.GetPoints() > 30000)
						{
							typeOfBrokenPlatformToBeSelected = PlatformType.BROKEN;
						}
						else
						{
							typeOfBrokenPlatformToBeSelected = PlatformType.DISAPPEAR_BROKEN;
						}

						SetUpPlatform(brokenPlatform, typeOfBrokenPlatformToBeSelected, brokenPlatformNewPlacement, segmentLevel);
					}
					else
					{
						Debug.LogError("CAN'T SELECT BROKEN PLATFORM FROM POOL");
					}
				}
			}
		}

		if(segmentTypeForSegmentBlock == SegmentType.NORMAL || segmentTypeForSegmentBlock == SegmentType.NORMAL_MOVING_MIXED || segmentTypeForSegmentBlock == SegmentType.MOVING)
		{
			if (segmentLevel > 8) //the minimum level for enemy to spawn
			{
				// Enemies are allowed at most once every nine segments: after enemies at level 10,
				// the next chance is level 19. -1 means none has been placed since the last reset.
				if(segmentLevel - previousSegmentNumberThatContainsEnemies > 8 || previousSegmentNumberThatContainsEnemies == -1)
				{
					Debug.Log("SEGMENT LEVEL: " + segmentLevel + ", PREVIOUS ENEMY SEGMENT: " + previousSegmentNumberThatContainsEnemies);

					//pick a platform to spawn an enemy on
					List<Transform> normalOrMovingPlatformsForEnemy = new List<Transform>();

					//this is to pick only normal or moving platforms to add enemies
					foreach (Transform platform in platformSegmentTransforms)
					{
						PlatformType type = GetPlatformTypeWithNameReference(platform.name);

						if (type == PlatformType.NORMAL || type == PlatformType.MOVING)
						{
							normalOrMovingPlatformsForEnemy.Add(platform);
						}
					}

					// Up to ten random picks; each pick is removed afterwards so no platform is
					// tried twice.
					for (int i = 0; i < 10; i++)
					{
						if (normalOrMovingPlatformsForEnemy.Count == 0 || currentNumOfEnemiesInSegment >= enemyMaxNumber)
						{
							break;
						}

						Transform platformToHaveEnemy = normalOrMovingPlatformsForEnemy[UnityEngine.Random.Range(0, normalOrMovingPlatformsForEnemy.Count)];
						PlatformType currentPlatformTypeForEnemyPlatform = GetPlatformTypeWithNameReference(platformToHaveEnemy.name);

						if (ValidPlacement(platformToHaveEnemy.localPosition))
						{
							PlatformType updatedType = currentPlatformTypeForEnemyPlatform;

							switch (currentPlatformTypeForEnemyPlatform)
							{
								case PlatformType.NORMAL:
									updatedType = SolriVioUtility.ObjectRandomChance<PlatformType>(new PlatformType[] { PlatformType.NORMAL_WITH_STATIC_ENEMY, PlatformType.NORMAL_WITH_MOVING_ENEMY }, new float[] { 40, 60 });
									break;
								case PlatformType.MOVING:

									if (gameManager.GetPoints() > 50000)
									{
										updatedType = SolriVioUtility.ObjectRandomChance<PlatformType>(new PlatformType[] { currentPlatformTypeForEnemyPlatform, PlatformType.MOVING_WITH_MOVING_ENEMY }, new float[] { 60, 40 });
									}

									break;
							}

							// A moving platform may keep its type after the roll, in which case
							// nothing is spawned and the count is unchanged.
							if (updatedType != currentPlatformTypeForEnemyPlatform)
							{
								currentNumOfEnemiesInSegment++;
								TransformPlatform(platformToHaveEnemy, updatedType);
							}
						}

						normalOrMovingPlatformsForEnemy.Remove(platformToHaveEnemy);
					}

					if (currentNumOfEnemiesInSegment > 0)
					{
						// The spacing only restarts when an enemy was actually placed, so a
						// segment with no valid spot leaves the next one eligible.
						previousSegmentNumberThatContainsEnemies = segmentLevel;

						Debug.Log("ENEMY SEGMENT LEVEL: " + segmentLevel);
					}
				}
			}

			if(segmentLevel > 8) //the minimum level for powerup to spawn
			{
				// Power-ups need a gap of more than six segments, for example level 10 then level
				// 17 at the earliest.
				if(segmentLevel - previousSegmentNumberThatContainsPowerup > 6 || previousSegmentNumberThatContainsPowerup == -1)
				{
					Debug.Log("SEGMENT LEVEL: " + segmentLevel + ", PREVIOUS POWERUP SEGMENT: " + previousSegmentNumberThatContainsPowerup);

					//pick a platform to spawn a powerup on
					List<Transform> normalSpringMovingSpringBrokenOrDisappearPlatform = new List<Transform>();

					//this is to pick only spring or broken platforms to add powerups
					foreach (Transform platform in platformSegmentTransforms)
					{
						PlatformType type = GetPlatformTypeWithNameReference(platform.name);

						if (type == PlatformType.NORMAL_WITH_SPRING || type == PlatformType.MOVING_WITH_SPRING || type == PlatformType.BROKEN || type == PlatformType.DISAPPEAR_BROKEN)
						{
							normalSpringMovingSpringBrokenOrDisappearPlatform.Add(platform);
						}
					}

					for (int i = 0; i < 10; i++)
					{
						// At most one power-up per segment.
						if (normalSpringMovingSpringBrokenOrDisappearPlatform.Count == 0 || currentNumOfPowerUpsInSegment > 0)
						{
							break;
						}

						Transform platformToBeUpdated = normalSpringMovingSpringBrokenOrDisappearPlatform[UnityEngine.Random.Range(0, normalSpringMovingSpringBrokenOrDisappearPlatform.Count)];
						PlatformType currentPlatformTypeForPlatformToBeUpdated = GetPlatformTypeWithNameReference(platformToBeUpdated.name);

						if (ValidPlacement(platformToBeUpdated.localPosition))
						{
							PlatformType updatedType = currentPlatformTypeForPlatformToBeUpdated;

							switch (currentPlatformTypeForPlatformToBeUpdated)
							{
								case PlatformType.NORMAL_WITH_SPRING:
									updatedType = SolriVioUtility.ObjectRandomChance<PlatformType>(new PlatformType[] { currentPlatformTypeForPlatformToBeUpdated, PlatformType.NORMAL_WITH_ROCKET, PlatformType.NORMAL_WITH_SHIELD }, new float[] { 90, 5, 5 });
									break;
								case PlatformType.MOVING_WITH_SPRING:
									updatedType = SolriVioUtility.ObjectRandomChance<PlatformType>(new PlatformType[] { currentPlatformTypeForPlatformToBeUpdated, PlatformType.MOVING_WITH_ROCKET, PlatformType.MOVING_WITH_SHIELD }, new float[] { 90, 5, 5 });
									break;
								case PlatformType.BROKEN:
									// Broken platforms carry a power-up half as often as spring
									// ones: 5 in 100 against 10 in 100.
									updatedType = SolriVioUtility.ObjectRandomChance<PlatformType>(new PlatformType[] { currentPlatformTypeForPlatformToBeUpdated, PlatformType.BROKEN_WITH_ROCKET, PlatformType.BROKEN_WITH_SHIELD }, new float[] { 95, 2.5f, 2.5f });
									break;
								case PlatformType.DISAPPEAR_BROKEN:
									updatedType = SolriVioUtility.ObjectRandomChance<PlatformType>(new PlatformType[] { currentPlatformTypeForPlatformToBeUpdated, PlatformType.DISAPPEAR_BROKEN_WITH_ROCKET, PlatformType.DISAPPEAR_BROKEN_WITH_SHIELD }, new float[] { 95, 2.5f, 2.5f });
									break;
							}

							if (updatedType != currentPlatformTypeForPlatformToBeUpdated)
							{
								currentNumOfPowerUpsInSegment++;
								TransformPlatform(platformToBeUpdated, updatedType);
							}
						}

						normalSpringMovingSpringBrokenOrDisappearPlatform.Remove(platformToBeUpdated);
					}

					if (currentNumOfPowerUpsInSegment > 0)
					{
						previousSegmentNumberThatContainsPowerup = segmentLevel;

						Debug.Log("POWERUP SEGMENT LEVEL: " + segmentLevel);
					}
				}
			}
		}
    }
    
    public void SetUpPlatform(Transform platformToBeSetup, PlatformType platformToBeSetupType, Vector3 newPosition, int segmentLevel, DoodleJumpEnemy.EnemyType type = DoodleJumpEnemy.EnemyType.NOTHING)
    {
        platformToBeSetup.SetParent(gameManager.gameCanvas.transform);
        // Puts the platform just below the player in the sibling order so the player draws on top;
        // this assumes the player's sibling index is at least 1.
        platformToBeSetup.SetSiblingIndex(gameManager.player.transform.GetSiblingIndex() - 1);
        
        platformToBeSetup.localPosition = newPosition;
        platformToBeSetup.localScale = Vector3.one;

        switch (platformToBeSetupType)
        {
            case PlatformType.NORMAL:
                platformToBeSetup.name = "Normal" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();
                break;
            case PlatformType.NORMAL_WITH_SPRING:
                platformToBeSetup.name = "Spring" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

                Transform normalWithSpringSpring = Instantiate(gameManager.springPrefab);

                normalWithSpringSpring.SetParent(platformToBeSetup);

                // The spring sits 40 units left or right of centre, chosen with equal chance,
                // since the int Random.Range(0, 2) returns only 0 or 1.
                normalWithSpringSpring.transform.localPosition = new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? 40 : -40, 20, 0);
                normalWithSpringSpring.localScale = Vector3.one;

                normalWithSpringSpring.name = "Spring";
                break;
            case PlatformType.MOVING:
                platformToBeSetup.name = "Moving" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

                platformToBeSetup.gameObject.AddComponent<DoodleJumpPlatformMover>().Setup(gameManager);
                break;
            case PlatformType.MOVING_WITH_SPRING:
                platformToBeSetup.name = "MovingSpring" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

                platformToBeSetup.gameObject.AddComponent<DoodleJumpPlatformMover>().Setup(gameManager);

                Transform movingWithSpringSpring = Instantiate(gameManager.springPrefab);

                movingWithSpringSpring.SetParent(platformToBeSetup);

                movingWithSpringSpring.transform.localPosition = new Vector3(UnityEngine.Random.Range(0, 2) == 0 ? 40 : -40, 20, 0);
                movingWithSpringSpring.localScale = Vector3.one;

                movingWithSpringSpring.name = "Spring";
                break;
            case PlatformType.NORMAL_WITH_ROCKET:
                platformToBeSetup.name = "Rocket" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

                SpawnRocket(platformToBeSetup);
                break;
            case PlatformType.MOVING_WITH_ROCKET:
                platformToBeSetup.name = "MovingRocket" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

                platformToBeSetup.gameObject.AddComponent<DoodleJumpPlatformMover>().Setup(gameManager);

                SpawnRocket(platformToBeSetup);
                break;
            case PlatformType.NORMAL_WITH_STATIC_ENEMY:
                platformToBeSetup.name = "Enemy" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

                SpawnStaticEnemy(platformToBeSetup, type);
                break;
            case PlatformType.NORMAL_WITH_MOVING_ENEMY:
                platformToBeSetup.name = "Moving" + "Enemy" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

                SpawnMovingEnemy(newPosition, platformToBeSetup, type);
                break;
			case PlatformType.MOVING_WITH_MOVING_ENEMY:
				platformToBeSetup.name = "MovingEnemyMoving" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

                platformToBeSetup.gameObject.AddComponent<DoodleJumpPlatformMover>().Setup(gameManager);

                SpawnMovingEnemy(newPosition, platformToBeSetup, type);
				break;
            case PlatformType.BROKEN:
				platformToBeSetup.name = "Broken" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

				break;
            case PlatformType.BROKEN_WITH_ROCKET:
				platformToBeSetup.name = "BrokenWithRocket" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

				SpawnRocket(platformToBeSetup);
                break;
            case PlatformType.DISAPPEAR:
				platformToBeSetup.name = "Disappear" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

				break;
            case PlatformType.EXPLODE:
				platformToBeSetup.name = "Explode" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

                platformToBeSetup.gameObject.AddComponent<DoodleJumpPlatformExploder>().Setup(gameManager);

                break;
            case PlatformType.NORMAL_WITH_SHIELD:
                platformToBeSetup.name = "Shield" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

                SpawnShield(platformToBeSetup);
                break;
            case PlatformType.MOVING_WITH_SHIELD:
                platformToBeSetup.name = "MovingShield" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

                platformToBeSetup.gameObject.AddComponent<DoodleJumpPlatformMover>().Setup(gameManager);

                SpawnShield(platformToBeSetup);
                break;
            case PlatformType.BROKEN_WITH_SHIELD:
                platformToBeSetup.name = "BrokenWithShield" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

                SpawnShield(platformToBeSetup);
                break;
			case PlatformType.DISAPPEAR_BROKEN_WITH_ROCKET:
				platformToBeSetup.name = "DisappearWithRocket" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

				SpawnRocket(platformToBeSetup);
				break;
			case PlatformType.DISAPPEAR_BROKEN_WITH_SHIELD:
				platformToBeSetup.name = "DisappearWithRocket" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();

				SpawnShield(platformToBeSetup);
				break;
			case PlatformType.DISAPPEAR_BROKEN:
				platformToBeSetup.name = "DisappearBrokenType" + "Platform" + "~" + "Segment" + segmentLevel + "~" + Guid.NewGuid().ToString();
				break;
		}

		// The type is looked up later by the transform's name, so this must run after the name has
		// been assigned in the switch above.
		AddPlatformTypeReference(platformToBeSetup.name, platformToBeSetupType);

		ColourPlatform(platformToBeSetup, DoodleJumpColourUnit.GetColor(platformToBeSetupType, platformColours, 1));
        ApplyPlatformSprite(platformToBeSetup, platformToBeSetupType);
        
        platformToBeSetup.gameObject.SetActive(true);
    }

	private void TransformPlatform(Transform platformToTransform, PlatformType newPlatformType, DoodleJumpEnemy.EnemyType enemyType = DoodleJumpEnemy.EnemyType.NOTHING)
	{
		Vector3 position = platformToTransform.localPosition;
		// The segment level is recovered from the name built in SetUpPlatform
		// ("<Kind>Platform~Segment<n>~<guid>"), so that name format must stay in step with this
		// parse; a name without a '~' or a non-numeric level throws here.
		int segmentLevel = int.Parse(platformToTransform.name.Split('~')[1].Replace("Segment", ""));

		// The old platform goes back to the pool before a new one is taken, so the pool may hand
		// back the same transform; position and level are read first because the reset can
		// overwrite them.
		gameManager.ResetPlatform(platformToTransform);
		Transform newPlatform = gameManager.GetPlatformFromPool();

		if(enemyType == DoodleJumpEnemy.EnemyType.NOTHING)
		{
			SetUpPlatform(newPlatform, newPlatformType, position, segmentLevel);
		}
		else
		{
			SetUpPlatform(newPlatform, newPlatformType, position, segmentLevel, enemyType);
		}
	}

	private bool ValidPlacement(Vector3 platformPosition)
	{
		List<Transform> usedPlatforms = gameManager.GetUsedPlatforms();

		int platformsInVicininty = 0;

		foreach (Transform usedPlatform in usedPlatforms)
		{
			// Vector2.Distance ignores z, so only the x and y gap is checked.
			if (Vector2.Distance(usedPlatform.localPosition, platformPosition) < 25 && usedPlatform.localPosition.y >= platformPosition.y)
			{
				platformsInVicininty++;
			}
		}
		
		// Valid only when exactly one used platform lies within 25 units at or above the position;
		// the platform itself is in the used list and counts as that one, so any second platform
		// that close rejects the placement.
		if (platformsInVicininty == 1)
		{
			return true;
		}

		return false;
	}

    public void ColourPlatform(Transform platformToBeColoured, Color colour)
    {
        platformToBeColoured.GetComponent<Image>().color = colour;
    }

    public void ApplyPlatformSprite(Transform platformThatNeedsSprite, PlatformType type)
    {
        Sprite selectedSprite = platformNormal;
        
        // DISAPPEAR_BROKEN types keep the normal sprite; only the three BROKEN types use the
        // broken one.
        if(type == PlatformType.BROKEN || type == PlatformType.BROKEN_WITH_ROCKET || type == PlatformType.BROKEN_WITH_SHIELD)
        {
            selectedSprite = platformBroken;
        }
        
        platformThatNeedsSprite.GetComponent<Image>().sprite = selectedSprite;
    }
    
    public void ResetPlatformSprite(Transform platformToBeReset)
    {
        platformToBeReset.GetComponent<Image>().sprite = platformNormal;
    }

    private Transform PickPlatformForBrokenProcess(List<Transform> platformsSpawnedInThatSegment, List<Transform> alreadyPicked)
    {
        Transform transformToBeReturned = null;

        bool transformIsValid = false;
        bool allPicked = false;

        // Picks at random until it finds an unpicked platform, and returns null once all have been
        // picked. An empty list returns null at once, since both counts are 0.
        while(!transformIsValid && !allPicked)
        {
            if(alreadyPicked.Count == platformsSpawnedInThatSegment.Count)
            {
                allPicked = true;
                continue;
            }

            Transform platform = platformsSpawnedInThatSegment[UnityEngine.Random.Range(0, platformsSpawnedInThatSegment.Count)];

            if (!alreadyPicked.Contains(platform))
            {
                transformIsValid = true;
                transformToBeReturned = platform;
                
                alreadyPicked.Add(transformToBeReturned);
            }
        }

        return transformToBeReturned;
    }
    
    public void SpawnStaticEnemy(Transform onPlatform, DoodleJumpEnemy.EnemyType enemyType)
    {
        Transform enemyToSpawn = gameManager.GetEnemyFromPool();

        if(enemyToSpawn != null)
        {
            // Parenting to the platform first and zeroing the local position places the enemy on
            // the platform's centre; it is then moved under the player's parent, which keeps its
            // world position.
            enemyToSpawn.SetParent(onPlatform);
            enemyToSpawn.transform.localPosition = new Vector3(0, 0, 0);

            enemyToSpawn.SetParent(gameManager.player.transform.parent);
            enemyToSpawn.localScale = Vector3.one;

            enemyToSpawn.name = "NormalEnemy";

			if (enemyType == DoodleJumpEnemy.EnemyType.NOTHING)
			{
				enemyToSpawn.GetComponent<DoodleJumpEnemy>().Setup(gameManager, 1, GetReferenceFromEnemyType(false), onPlatform);
			}
			else
			{
				enemyToSpawn.GetComponent<DoodleJumpEnemy>().Setup(gameManager, 1, GetReferenceFromEnemyType(enemyType), onPlatform);
			}

            enemyToSpawn.gameObject.SetActive(true);
		}
        else
        {
            Debug.LogError("CAN'T SELECT ENEMY FROM POOL");
        }
    }
    
    public void SpawnMovingEnemy(Vector3 startingEnemyPosition, Transform platformReference, DoodleJumpEnemy.EnemyType enemyType)
    {
        Transform enemyToSpawn = gameManager.GetEnemyFromPool();

        if (enemyToSpawn != null)
        {
            enemyToSpawn.SetParent(gameManager.player.transform.parent);
            enemyToSpawn.transform.localPosition = new Vector3(startingEnemyPosition.x, startingEnemyPosition.y, startingEnemyPosition.z);
            enemyToSpawn.localScale = Vector3.one;

            enemyToSpawn.name = "MovingEnemy";

			if (enemyType == DoodleJumpEnemy.EnemyType.NOTHING)
			{
				enemyToSpawn.GetComponent<DoodleJumpEnemy>().Setup(gameManager, 1, GetReferenceFromEnemyType(true), platformReference);
			}
			else
			{
				enemyToSpawn.GetComponent<DoodleJumpEnemy>().Setup(gameManager, 1, GetReferenceFromEnemyType(enemyType), platformReference);
			}

            enemyToSpawn.gameObject.SetActive(true);
		}
        else
        {
            Debug.LogError("CAN'T SELECT PLATFORM FROM POOL");
        }
    }

    public void SpawnRocket(Transform platformToBePlacedOn)
    {
        Transform instantiatedRocket = Instantiate(gameManager.rocketPrefab);

        instantiatedRocket.SetParent(platformToBePlacedOn);
        instantiatedRocket.transform.localPosition = new Vector3(0, 70, 0);
        instantiatedRocket.localScale = Vector3.one;

        instantiatedRocket.name = "Rocket";
    }

    public void SpawnShield(Transform platformToBePlacedOn)
    {
        Transform instantiatedShield = Instantiate(gameManager.shieldPrefab);

        instantiatedShield.SetParent(platformToBePlacedOn);
        instantiatedShield.transform.localPosition = new Vector3(0, 60, 0);
        instantiatedShield.localScale = Vector3.one;

        instantiatedShield.name = "Shield";
    }

	public DoodleJumpEnemy.EnemyCollisionAndSpriteInfo GetReferenceFromEnemyType(bool moving)
    {
        // BOMB is overwritten by both branches; the weights 33.3, 33.3 and 33.4 add up to 100 so
        // each kind is about equally likely.
        DoodleJumpEnemy.EnemyType selectedType = DoodleJumpEnemy.EnemyType.BOMB;

        if (!moving)
        {
            selectedType = SolriVioUtility.ObjectRandomChance<DoodleJumpEnemy.EnemyType>(new DoodleJumpEnemy.EnemyType[] { DoodleJumpEnemy.EnemyType.SPIDER, DoodleJumpEnemy.EnemyType.TROLL, DoodleJumpEnemy.EnemyType.WOLF }, new float[] { 33.3f, 33.3f, 33.4f });
        }
        else
        {
            selectedType = SolriVioUtility.ObjectRandomChance<DoodleJumpEnemy.EnemyType>(new DoodleJumpEnemy.EnemyType[] { DoodleJumpEnemy.EnemyType.WASP, DoodleJumpEnemy.EnemyType.BIRD, DoodleJumpEnemy.EnemyType.BAT }, new float[] { 33.3f, 33.3f, 33.4f });
        }

        DoodleJumpEnemy.EnemyCollisionAndSpriteInfo infoToReturn = null;

        foreach (DoodleJumpEnemy.EnemyCollisionAndSpriteInfo info in collisionAndSpriteReferences)
        {
            if (info.type == selectedType)
            {
                infoToReturn = info;
                info.SetPlacementPositionInfo(info.referenceTransform.localPosition);
                break;
            }
        }

        // Returns null if no entry in collisionAndSpriteReferences matches the chosen type.
        return infoToReturn;
    }

	public DoodleJumpEnemy.EnemyCollisionAndSpriteInfo GetReferenceFromEnemyType(DoodleJumpEnemy.EnemyType enemyType)
	{
		DoodleJumpEnemy.EnemyCollisionAndSpriteInfo infoToReturn = null;

		foreach (DoodleJumpEnemy.EnemyCollisionAndSpriteInfo info in collisionAndSpriteReferences)
		{
			if (info.type == enemyType)
			{
				infoToReturn = info;
				info.SetPlacementPositionInfo(info.referenceTransform.localPosition);
				break;
			}
		}

		return infoToReturn;
	}

	private int GetEnemyMaxNumber()
	{
		if(gameManager.GetPoints() > 30000)
		{
			// Above 30000 points a segment allows two enemies one time in four.
			return SolriVioUtility.ObjectRandomChance<int>(new int[] {1,2}, new float[] {75,25});
		}

		return 1;
	}

	public void AddEnemyNearPlayer(DoodleJumpEnemy.EnemyType enemyType)
	{
		Transform objectToTransformReferencePlatform = null;
		
		if(enemyType == DoodleJumpEnemy.EnemyType.TROLL || enemyType == DoodleJumpEnemy.EnemyType.SPIDER || enemyType == DoodleJumpEnemy.EnemyType.WOLF)
		{
			// Only the nearest plain NORMAL platform above the player and more than 800 units from it
			// can take a static enemy; nothing happens if none is found.
			objectToTransformReferencePlatform = gameManager.GetPlatformNearAbovePlayerWithDistance(new PlatformType[] { PlatformType.NORMAL }, 800f);

			if(objectToTransformReferencePlatform != null)
			{
				TransformPlatform(objectToTransformReferencePlatform, PlatformType.NORMAL_WITH_STATIC_ENEMY, enemyType);
			}
		}
		else
		{
			objectToTransformReferencePlatform = gameManager.GetPlatformNearAbovePlayerWithDistance(new PlatformType[] { PlatformType.NORMAL, PlatformType.MOVING }, 800f);

			if (objectToTransformReferencePlatform != null)
			{
				PlatformType type = GetPlatformTypeWithNameReference(objectToTransformReferencePlatform.name);

				switch (type)
				{
					case PlatformType.NORMAL:
						TransformPlatform(objectToTransformReferencePlatform, PlatformType.NORMAL_WITH_MOVING_ENEMY, enemyType);
						break;
					case PlatformType.MOVING:
						TransformPlatform(objectToTransformReferencePlatform, PlatformType.MOVING_WITH_MOVING_ENEMY, enemyType);
						break;
				}
			}
		}
	}

	public void AddRocketNearPlayer()
	{
		Transform objectToTransformReferencePlatform = gameManager.GetPlatformNearAbovePlayerWithDistance(new PlatformType[] { PlatformType.NORMAL, PlatformType.NORMAL_WITH_SPRING, PlatformType.MOVING, PlatformType.MOVING_WITH_SPRING, PlatformType.BROKEN, PlatformType.DISAPPEAR_BROKEN}, 800f);

		if (objectToTransformReferencePlatform != null)
		{
			PlatformType type = GetPlatformTypeWithNameReference(objectToTransformReferencePlatform.name);

			// The rocket and static-enemy cases cannot come from the type filter passed above and
			// only break out; types not listed are left unchanged.
			switch (type)
			{
				case PlatformType.NORMAL_WITH_ROCKET:
					break;
				case PlatformType.MOVING_WITH_ROCKET:
					break;
				case PlatformType.NORMAL_WITH_STATIC_ENEMY:
					break;
				case PlatformType.NORMAL:
				case PlatformType.NORMAL_WITH_SPRING:
					TransformPlatform(objectToTransformReferencePlatform, PlatformType.NORMAL_WITH_ROCKET);
					break;
				case PlatformType.MOVING:
				case PlatformType.MOVING_WITH_SPRING:
					TransformPlatform(objectToTransformReferencePlatform, PlatformType.MOVING_WITH_ROCKET);
					break;
				case PlatformType.BROKEN:
					TransformPlatform(objectToTransformReferencePlatform, PlatformType.BROKEN_WITH_ROCKET);
					break;
				case PlatformType.DISAPPEAR_BROKEN:
					TransformPlatform(objectToTransformReferencePlatform, PlatformType.DISAPPEAR_BROKEN_WITH_ROCKET);
					break;
			}
		}
	}

	public void AddShieldNearPlayer()
	{
		Transform objectToTransformReferencePlatform = gameManager.GetPlatformNearAbovePlayerWithDistance(new PlatformType[] { PlatformType.NORMAL, PlatformType.NORMAL_WITH_SPRING, PlatformType.MOVING, PlatformType.MOVING_WITH_SPRING, PlatformType.BROKEN, PlatformType.DISAPPEAR_BROKEN }, 800f);

		if (objectToTransformReferencePlatform != null)
		{
			PlatformType type = GetPlatformTypeWithNameReference(objectToTransformReferencePlatform.name);

			switch (type)
			{
				case PlatformType.NORMAL_WITH_ROCKET:
					break;
				case PlatformType.MOVING_WITH_ROCKET:
					break;
				case PlatformType.NORMAL_WITH_STATIC_ENEMY:
					break;
				case PlatformType.NORMAL:
				case PlatformType.NORMAL_WITH_SPRING:
					TransformPlatform(objectToTransformReferencePlatform, PlatformType.NORMAL_WITH_SHIELD);
					break;
				case PlatformType.MOVING:
				case PlatformType.MOVING_WITH_SPRING:
					TransformPlatform(objectToTransformReferencePlatform, PlatformType.MOVING_WITH_SHIELD);
					break;
				case PlatformType.BROKEN:
					TransformPlatform(objectToTransformReferencePlatform, PlatformType.BROKEN_WITH_SHIELD);
					break;
				case PlatformType.DISAPPEAR_BROKEN:
					TransformPlatform(objectToTransformReferencePlatform, PlatformType.DISAPPEAR_BROKEN_WITH_SHIELD);
					break;
			}
		}
	}

	public void AddPlatformTypeReference(string name, PlatformType type)
	{
		// The dictionary is created on first use, so ResetPlatformSegmentSystem throws on Clear if
		// it runs before any platform has been registered.
		if(platformTypesReferences == null)
		{
			platformTypesReferences = new Dictionary<string, PlatformType>();
		}

		// Dictionary.Add throws on a duplicate key; the GUID in every platform name keeps keys
		// unique, so renaming platforms without it would break registration.
		platformTypesReferences.Add(name, type);
	}

	public void RemovePlatformTypeReference(string name)
	{
		if (platformTypesReferences == null)
		{
			platformTypesReferences = new Dictionary<string, PlatformType>();
		}

		platformTypesReferences.Remove(name);
	}

	public PlatformType GetPlatformTypeWithNameReference(string nameReference)
	{
		// Throws KeyNotFoundException for any name that was never registered through SetUpPlatform
		// or was already removed, so callers must only pass names of live platforms set up by this
		// class.
		return platformTypesReferences[nameReference];
	}

	private SegmentType GetSegmentTypeForLevel(int gamePoints, int segmentLevel)
	{
		previousSegmentWhenSegmentChoiceMade = segmentLevel;

		// Scores are grouped in 10000-point bands after 3000, with weights for NORMAL, MIXED,
		// MOVING, DISAPPEAR and EXPLODE; for example from 30000 to 40000 the moving type is chosen
		// 45 times in 100.
		if (gamePoints >= 0 && gamePoints < 3000)
		{
			return SegmentType.NORMAL;
		}
		else if(gamePoints >= 3000 && gamePoints < 10000)
		{
			return SolriVioUtility.ObjectRandomChance<SegmentType>(new SegmentType[] { SegmentType.NORMAL, SegmentType.NORMAL_MOVING_MIXED, SegmentType.MOVING, SegmentType.DISAPPEAR, SegmentType.EXPLODE }, new float[] { 60, 30, 10, 0, 0 });
		}
		else if (gamePoints >= 10000 && gamePoints < 20000)
		{
			return SolriVioUtility.ObjectRandomChance<SegmentType>(new SegmentType[] { SegmentType.NORMAL, SegmentType.NORMAL_MOVING_MIXED, SegmentType.MOVING, SegmentType.DISAPPEAR, SegmentType.EXPLODE}, new float[] { 40, 20, 35, 5, 0 });
		}
		else if (gamePoints >= 20000 && gamePoints < 30000)
		{
			return SolriVioUtility.ObjectRandomChance<SegmentType>(new SegmentType[] { SegmentType.NORMAL, SegmentType.NORMAL_MOVING_MIXED, SegmentType.MOVING, SegmentType.DISAPPEAR, SegmentType.EXPLODE }, new float[] { 40, 20, 30, 10, 0 });
		}
		else if (gamePoints >= 30000 && gamePoints < 40000)
		{
			return SolriVioUtility.ObjectRandomChance<SegmentType>(new SegmentType[] { SegmentType.NORMAL, SegmentType.NORMAL_MOVING_MIXED, SegmentType.MOVING, SegmentType.DISAPPEAR, SegmentType.EXPLODE }, new float[] { 25, 15, 45, 10, 5 });
		}
		else if (gamePoints >= 40000 && gamePoints < 50000)
		{
			return SolriVioUtility.ObjectRandomChance<SegmentType>(new SegmentType[] { SegmentType.NORMAL, SegmentType.NORMAL_MOVING_MIXED, SegmentType.MOVING, SegmentType.DISAPPEAR, SegmentType.EXPLODE }, new float[] { 10, 10, 55, 15, 10 });
		}
		else if (gamePoints >= 50000 && gamePoints < 60000)
		{
			return SolriVioUtility.ObjectRandomChance<SegmentType>(new SegmentType[] { SegmentType.NORMAL, SegmentType.NORMAL_MOVING_MIXED, SegmentType.MOVING, SegmentType.DISAPPEAR, SegmentType.EXPLODE }, new float[] { 10, 0, 50, 20, 20 });
		}
		else if (gamePoints >= 60000 && gamePoints < 70000)
		{
			return SolriVioUtility.ObjectRandomChance<SegmentType>(new SegmentType[] { SegmentType.NORMAL, SegmentType.NORMAL_MOVING_MIXED, SegmentType.MOVING, SegmentType.DISAPPEAR, SegmentType.EXPLODE }, new float[] { 5, 5, 60, 20, 20 });
		}
		else if (gamePoints >= 70000 && gamePoints < 80000)
		{
			return SolriVioUtility.ObjectRandomChance<SegmentType>(new SegmentType[] { SegmentType.NORMAL, SegmentType.NORMAL_MOVING_MIXED, SegmentType.MOVING, SegmentType.DISAPPEAR, SegmentType.EXPLODE }, new float[] { 5, 0, 45, 25, 25 });
		}
		else if (gamePoints >= 80000)
		{
			return SolriVioUtility.ObjectRandomChance<SegmentType>(new SegmentType[] { SegmentType.NORMAL, SegmentType.NORMAL_MOVING_MIXED, SegmentType.MOVING, SegmentType.DISAPPEAR, SegmentType.EXPLODE }, new float[] { 10, 5, 45, 20, 20 });
		}

		// Reached only for negative scores.
		return SegmentType.NORMAL;
	}
}
