using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Games.HoneycombHex
{
	/// <summary>
	/// A hex tile driven by 2D physics. It snaps into a grid slot once it is slow and close enough,
	/// and keeps six neighbour links. Index i and 5 - i are opposite sides: 1 is below and 4 above,
	/// 0 is lower-left and 5 upper-right, 2 is lower-right and 3 upper-left.
	/// </summary>
	public class Crystal : MonoBehaviour
	{
		public bool printOut;
		/// <summary>
		/// A value above 0 marks a fixed wall tile. Such tiles skip neighbour tracking, input and
		/// settling logic and are kept asleep. Type 2 also skips the first Settle in Start.
		/// </summary>
		public int boundaryType;

		/// <summary>
		/// The values of boundaryType: a free crystal in play, a wall tile that rides up with each
		/// new line, and a fixed tile that never moves.
		/// </summary>
		public static class BoundaryType
		{
			public const int free = 0;
			public const int wall = 1;
			public const int top = 2;
		}
		public Color color;
		[HideInInspector]
		public Vector3 hexPosition;
		[HideInInspector]
		public int rockLevel;
		[HideInInspector]
		public Crystal.Type type;
		[HideInInspector]
		public int isActive;
		[HideInInspector]
		public bool isPartOfActiveCrystals;
		[HideInInspector]
		public Vector3 lastHexPosition;
		[HideInInspector]
		public bool snapped;
		[HideInInspector]
		public Vector2 velocity;
		private bool adjusted;
		private Vector2 lastPos;
		[HideInInspector]
		public bool colorDrained;
		[HideInInspector]
		public float timeOfLastRockOn;
		[HideInInspector]
		public bool rockAdded;
		private Crystal.Type glowing;
		private float glowingStartTime;
		[HideInInspector]
		public bool causedGameOver;
		[HideInInspector]
		public List<Vector3> chainRoots;
		[HideInInspector]
		public bool crushingFromBeginning;
		[HideInInspector]
		public bool destroyed;
		private GameObject iceCover;
		[HideInInspector]
		public bool fallingDown;
		private Crystal crystalToSwap;
		/// <summary>
		/// Frame stamp of the newest forced AlterScale. Older scale loops compare against it and
		/// stop once a newer forced call has started.
		/// </summary>
		private int lastCoroutineTime;
		private HoneycombHexGameManager manager;

		/// <summary>
		/// Only contacts from tiles at or below this one update its links. The contact lands in
		/// slot 1, 0 or 2 by horizontal offset. When the old occupant of that slot still touches a
		/// side slot, it moves there first so it is not lost. Each assignment also writes the
		/// reverse link on the other tile.
		/// </summary>
		private void OnCollisionEnter2D(Collision2D coll)
		{
			if (this.boundaryType > 0)
			{
				return;
			}
			if (coll.gameObject.GetComponent<Crystal>() == null)
			{
				return;
			}
			// A tile that lost any lower support goes back to normal gravity, so a changed gravity
			// scale does not persist while it falls.
			if (base.GetComponent<Rigidbody2D>().gravityScale != this.manager.normalGravityScale && (this.neighbours[1] == null || this.neighbours[0] == null || this.neighbours[2] == null))
			{
				base.GetComponent<Rigidbody2D>().gravityScale = this.manager.normalGravityScale;
			}
			// This tolerance is tighter than the 0.3 that Settle uses, so a link is only moved for
			// near-exact contact.
			float epsilon = 0.15f;
			if (coll.gameObject.transform.localPosition.y <= base.transform.localPosition.y && Mathf.Abs(coll.gameObject.transform.localPosition.x - base.transform.localPosition.x) <= this.manager.longestHexagonRadius)
			{
				if (this.neighbours[1] != null && this.IsTouching(this.neighbours[1], 0, epsilon))
				{
					this.neighbours[0] = this.neighbours[1];
					this.neighbours[0].GetComponent<Crystal>().neighbours[5] = this;
				}
				else if (this.neighbours[1] != null && this.IsTouching(this.neighbours[1], 2, epsilon))
				{
					this.neighbours[2] = this.neighbours[1];
					this.neighbours[2].GetComponent<Crystal>().neighbours[3] = this;
				}
				this.neighbours[1] = coll.gameObject.GetComponent<Crystal>();
				coll.gameObject.GetComponent<Crystal>().neighbours[4] = this;
			}
			else if (coll.gameObject.transform.localPosition.y <= base.transform.localPosition.y && coll.gameObject.transform.localPosition.x < base.transform.localPosition.x - this.manager.longestHexagonRadius)
			{
				if (this.neighbours[0] != null && this.IsTouching(this.neighbours[0], 3, epsilon))
				{
					this.neighbours[3] = this.neighbours[0];
					this.neighbours[3].GetComponent<Crystal>().neighbours[2] = this;
				}
				else if (this.neighbours[0] != null && this.IsTouching(this.neighbours[0], 1, epsilon))
				{
					this.neighbours[1] = this.neighbours[0];
					this.neighbours[1].GetComponent<Crystal>().neighbours[4] = this;
				}
				this.neighbours[0] = coll.gameObject.GetComponent<Crystal>();
				coll.gameObject.GetComponent<Crystal>().neighbours[5] = this;
			}
			else if (coll.gameObject.transform.localPosition.y <= base.transform.localPosition.y && coll.gameObject.transform.localPosition.x > base.transform.localPosition.x + this.manager.longestHexagonRadius)
			{
				if (this.neighbours[2] != null && this.IsTouching(this.neighbours[2], 1, epsilon))
				{
					this.neighbours[1] = this.neighbours[2];
					this.neighbours[1].GetComponent<Crystal>().neighbours[4] = this;
				}
				else if (this.neighbours[2] != null && this.IsTouching(this.neighbours[2], 5, epsilon))
				{
					this.neighbours[5] = this.neighbours[2];
					this.neighbours[5].GetComponent<Crystal>().neighbours[0] = this;
				}
				this.neighbours[2] = coll.gameObject.GetComponent<Crystal>();
				coll.gameObject.GetComponent<Crystal>().neighbours[3] = this;
			}
			// The relative speed threshold keeps resting contact and small jostles silent.
			if (coll.relativeVelocity.magnitude > 25f)
			{
				this.manager.PlayCrystalClinkSound(UnityEngine.Random.Range(0, 3));
			}
		}

		/// <summary>
		/// Checks whether c sits in slot index of this tile. Slots 3 to 5 are answered by asking c
		/// whether this tile is in the opposite slot (5 - index) of c. A destroyed tile never
		/// touches anything.
		/// </summary>
		public bool IsTouching(Crystal c, int index, float epsilon)
		{
			if (this.destroyed || c.destroyed)
			{
				return false;
			}
			if (index > 2)
			{
				return c.IsTouching(this, 5 - index, epsilon);
			}
			if (index == 1)
			{
				// Slot 1 means c is lower, and within one longest radius horizontally and two
				// shortest radii (one row pitch) vertically, each widened by epsilon.
				return base.transform.localPosition.y - c.transform.localPosition.y > 0f && Mathf.Abs(base.transform.localPosition.x - c.transform.localPosition.x) <= this.manager.longestHexagonRadius + epsilon && Mathf.Abs(base.transform.localPosition.y - c.transform.localPosition.y) <= this.manager.shortestHexagonRadius * 2f + epsilon;
			}
			if (index == 0)
			{
				// Slots 0 and 2 reuse the slot-1 test after rotating both positions by +60 or -60
				// degrees, which turns the diagonal neighbour into a straight-below one.
				Vector2 rotatedSelf = Quaternion.Euler(0f, 0f, 60f) * base.transform.localPosition;
				Vector2 rotatedOther = Quaternion.Euler(0f, 0f, 60f) * c.transform.localPosition;
				return rotatedSelf.y - rotatedOther.y > 0f && Mathf.Abs(rotatedSelf.x - rotatedOther.x) <= this.manager.longestHexagonRadius + epsilon && Mathf.Abs(rotatedSelf.y - rotatedOther.y) <= this.manager.shortestHexagonRadius * 2f + epsilon;
			}
			if (index == 2)
			{
				Vector2 rotatedSelf = Quaternion.Euler(0f, 0f, -60f) * base.transform.localPosition;
				Vector2 rotatedOther = Quaternion.Euler(0f, 0f, -60f) * c.transform.localPosition;
				return rotatedSelf.y - rotatedOther.y > 0f && Mathf.Abs(rotatedSelf.x - rotatedOther.x) <= this.manager.longestHexagonRadius + epsilon && Mathf.Abs(rotatedSelf.y - rotatedOther.y) <= this.manager.shortestHexagonRadius * 2f + epsilon;
			}
			return false;
		}

		/// <summary>
		/// Recursive walk down the support graph. It succeeds at a wall tile or a slot below y = 0.
		/// Support comes from a touching tile directly below, or from touching tiles on both lower
		/// diagonals that are each grounded. A single diagonal is not enough.
		/// </summary>
		public bool IsConnectedToTheGround()
		{
			if (this == null || this.destroyed)
			{
				return false;
			}
			if (this.boundaryType > 0)
			{
				return true;
			}
			if (this.manager.TransformFromHexCoord(this.hexPosition).y < 0f)
			{
				return true;
			}
			if (this.neighbours[1] != null && this.IsTouching(this.neighbours[1], 1, 0.14f))
			{
				return this.neighbours[1].IsConnectedToTheGround();
			}
			return this.neighbours[0] != null && this.neighbours[2] != null && this.IsTouching(this.neighbours[0], 0, 0.14f) && this.IsTouching(this.neighbours[2], 2, 0.14f) && this.neighbours[0].IsConnectedToTheGround() && this.neighbours[2].IsConnectedToTheGround();
		}

		private void FixedUpdate()
		{
			if (this.destroyed)
			{
				return;
			}
			Rigidbody2D body = base.GetComponent<Rigidbody2D>();
			if (this.manager.gameOver)
			{
				body.velocity = Vector2.zero;
				return;
			}
			if (this.boundaryType > 0)
			{
				if (!body.IsSleeping())
				{
					body.Sleep();
				}
				return;
			}
			// Tiles are put to sleep only after everything has snapped and five fixed steps have
			// passed since the last change. Any other state wakes them, so pending motion resumes.
			if (this.manager.allSnapped && Time.time > this.manager.timeOfLastChange + Time.fixedDeltaTime * 5f)
			{
				if (!body.IsSleeping())
				{
					body.Sleep();
				}
			}
			else if (!body.IsAwake())
			{
				body.WakeUp();
			}
			if (this.spriteRenderer.enabled)
			{
				// Ice follows the manager's freeze flag only while the tile is visible and the
				// game is running, so a pause or game over leaves the cover as it is.
				if (this.iceCover == null && this.manager.freezeON && !this.manager.gameOver && !this.manager.gamePaused)
				{
					this.iceCover = UnityEngine.Object.Instantiate<GameObject>(this.manager.icePrefab);
					this.iceCover.transform.SetParent(base.transform);
					this.iceCover.transform.localPosition = new Vector3(0f, 0f, -0.1f);
				}
				else if (this.iceCover != null && !this.manager.freezeON && !this.manager.gameOver && !this.manager.gamePaused)
				{
					UnityEngine.Object.Destroy(this.iceCover);
				}
			}
			if (this.glowing != Crystal.Type.normal)
			{
				// The colour pulses once per second of scaled time. |round(t) - t| runs from 0 to
				// 0.5, so the factor runs from 0 to 1. At t = 1.25 the factor is 0.5, giving
				// (0.45, 0, 0.75). At whole seconds it is (0.7, 0, 1), and at half seconds it is
				// (0.2, 0, 0.5).
				this.spriteRenderer.color = new Color(0.7f, 0f, 1f) - new Color(0.5f, 0f, 0.5f, 0f) * Mathf.Abs(Mathf.Round(Time.time * Time.timeScale) - Time.time * Time.timeScale) * 2f;
			}
			// While dropping in from above row 25, speed is clamped to 50 times the gravity
			// magnitude, scaled by time scale. Direction is kept.
			if (this.fallingDown && base.transform.localPosition.y > this.manager.TransformToRealPosition(new Vector2(0f, 25f)).y && body.velocity.magnitude > this.manager.cGravityMagnitude * 50f)
			{
				body.velocity = body.velocity / body.velocity.magnitude * this.manager.cGravityMagnitude * Time.timeScale * 50f;
			}
			// Falling ends below row 19, or once the tile has snapped before and 1.5 s have passed
			// since dynamite was used. Only then are collisions with the object tagged "Finish"
			// turned back on.
			if (this.fallingDown && (base.transform.localPosition.y < this.manager.TransformToRealPosition(new Vector2(0f, 19f)).y || (this.snappedFirstTime && Time.time > this.manager.dynamiteUsedTime + 1.5f)))
			{
				this.fallingDown = false;
				Physics2D.IgnoreCollision(GameObject.FindGameObjectWithTag("Finish").GetComponent<Collider2D>(), base.GetComponent<Collider2D>(), false);
			}
			if (this.fallingDown)
			{
				// The stored slot is stepped down one row (-2 in y) each time the tile drifts more
				// than one row pitch from it. The slot then trails the falling body.
				if ((this.manager.TransformToRealPosition(this.manager.TransformFromHexCoord(this.hexPosition)) - base.transform.position).magnitude > this.manager.shortestHexagonRadius * 2f)
				{
					this.hexPosition = this.manager.TransformToHexCoord(this.manager.TransformFromHexCoord(this.hexPosition) + new Vector2(0f, -2f));
				}
				// Clamps falling tiles between grid columns 0 and 10 and cancels their horizontal
				// speed at the edge.
				if (body.position.x < this.manager.TransformToRealPosition(new Vector2(0f, 0f)).x)
				{
					body.position = new Vector2(this.manager.TransformToRealPosition(new Vector2(0f, 0f)).x, body.position.y);
					body.velocity = new Vector2(0f, body.velocity.y);
				}
				else if (body.position.x > this.manager.TransformToRealPosition(new Vector2(10f, 0f)).x)
				{
					body.position = new Vector2(this.manager.TransformToRealPosition(new Vector2(10f, 0f)).x, body.position.y);
					body.velocity = new Vector2(0f, body.velocity.y);
				}
			}
			// Settling runs every physics step unless some action holds a freeze or the body is
			// kinematic, as it is during a swap or after destruction.
			if (this.manager.actionsCausingFreeze == 0 && !body.isKinematic)
			{
				this.Settle();
			}
			if (!this.manager.gameOver && !this.manager.gamePaused)
			{
				if (this.manager.monoTimeActivated > 0f && Time.time > this.manager.monoTimeActivated && Time.time < this.manager.monoTimeActivated + this.manager.monoDuration)
				{
					if (!this.colorDrained)
					{
						this.DrainColor(true);
					}
				}
				else if (this.colorDrained)
				{
					this.DrainColor(false);
				}
				// Each rock-on activation is applied at most once per tile, because
				// timeOfLastRockOn records which activation time was handled. The tile is also
				// retried every step until the pulse delay in RockOn has passed.
				if (this.manager.rockOnTimeActivated > 0f && Time.time > this.manager.rockOnTimeActivated && this.timeOfLastRockOn != this.manager.rockOnTimeActivated)
				{
					this.RockOn(true);
				}
				else if (this.rockAdded && Time.time > this.manager.rockOnTimeActivated + this.manager.rockOnDuration)
				{
					this.RockOn(false);
				}
				// A glow belongs to the activation that started it. When the manager's activation
				// time changes or resets, the glow is dropped.
				if (this.glowing == Crystal.Type.darkMono && this.glowingStartTime != this.manager.monoTimeActivated)
				{
					this.glowing = Crystal.Type.normal;
					this.spriteRenderer.color = Color.white;
				}
				if (this.glowing == Crystal.Type.darkRockOn && this.glowingStartTime != this.manager.rockOnTimeActivated)
				{
					this.glowing = Crystal.Type.normal;
					this.spriteRenderer.color = Color.white;
				}
			}
		}

		private void Awake()
		{
			// The manager is expected on the main camera, and the sprite on a child named
			// "SpriteChild". Both lookups fail if either is missing.
			this.manager = Camera.main.GetComponent<HoneycombHexGameManager>();
			this.spriteRenderer = base.transform.Find("SpriteChild").GetComponent<SpriteRenderer>();
		}

		private void Start()
		{
			// Wall tiles take the camera background colour and the boundary sprite, which blends
			// them into the background.
			if (this.boundaryType > 0)
			{
				this.color = this.manager.GetComponent<Camera>().backgroundColor;
				this.spriteRenderer.color = this.color;
				this.spriteRenderer.sprite = this.manager.boundarySprite;
			}
			if (this.boundaryType != BoundaryType.top)
			{
				this.Settle();
			}
		}

		/// <summary>
		/// Draining waits for a pulse delay based on distance from the source. Rock-covered tiles
		/// keep their rock colour but are still flagged, so CoverByRock can apply the mono colour
		/// once the rock is gone.
		/// </summary>
		private void DrainColor(bool drain)
		{
			// Delay = distance / shortest radius × pulse delay. For example, a tile 4 shortest
			// radii away with a 0.1 s delay drains 0.4 s after activation.
			if (drain && this.spriteRenderer.color != this.manager.monoColor && Time.time > Vector3.Distance(this.manager.monoSource.transform.localPosition, base.transform.localPosition) / this.manager.shortestHexagonRadius * this.manager.darkRunePulseDelay + this.manager.monoTimeActivated)
			{
				if (this.rockLevel == 0)
				{
					this.spriteRenderer.color = this.manager.monoColor;
				}
				this.colorDrained = true;
				return;
			}
			if (!drain)
			{
				if (this.glowing == Crystal.Type.darkMono)
				{
					this.glowing = Crystal.Type.normal;
					this.spriteRenderer.color = Color.white;
				}
				if (this.rockLevel == 0)
				{
					this.spriteRenderer.color = Color.white;
				}
				this.colorDrained = false;
			}
		}

		/// <summary>
		/// Applying and removing share the same distance-based pulse delay as DrainColor. Removing
		/// only undoes a level that this rock-on added.
		/// </summary>
		public void RockOn(bool rock)
		{
			if (rock)
			{
				if (Time.time > Vector3.Distance(this.manager.rockOnSource.transform.localPosition, base.transform.localPosition) / this.manager.shortestHexagonRadius * this.manager.darkRunePulseDelay + this.manager.rockOnTimeActivated)
				{
					// The manager's roll may return 0. rockAdded records whether a level really
					// went on, so that removal later takes off only what was added.
					int levelsToAdd = this.manager.RockOnRockLevelProbability();
					if (levelsToAdd > 0 && this.rockLevel < this.manager.maxRockLevel)
					{
						this.rockAdded = true;
						// Only rocks on slots with y - z >= 0 count toward the dynamite reward.
						// One stick is granted per 1 + 6 × radius new rocks. With radius 2 that is
						// every 13 rocks.
						if (this.hexPosition.y - this.hexPosition.z >= 0f)
						{
							this.manager.newRocks++;
							if (this.manager.newRocks == 1 + 6 * this.manager.dynamiteRadius)
							{
								this.manager.newRocks = 0;
								this.manager.AddNewSmartBombToSlot(HoneycombHexGameManager.SmartBombType.Dynamite, base.transform.position);
							}
						}
					}
					else
					{
						this.rockAdded = false;
					}
					this.AddRockLevel(levelsToAdd);
					this.timeOfLastRockOn = this.manager.rockOnTimeActivated;
					return;
				}
			}
			else if (this.rockAdded)
			{
				// The source tile got an extra level when its rune fired. One level is put back
				// here, so the removal below leaves it covered by that extra level.
				if (this.glowing == Crystal.Type.darkRockOn)
				{
					this.glowing = Crystal.Type.normal;
					this.spriteRenderer.color = Color.white;
					this.AddRockLevel(1);
				}
				if (this.rockLevel > 0)
				{
					this.RemoveRockLevel(1);
				}
				this.rockAdded = false;
			}
		}

		/// <summary>
		/// Snaps to the nearest slot immediately, with no speed or distance checks. Used when the
		/// player taps before everything has come to rest.
		/// </summary>
		public void BruteForceSettle()
		{
			if (this.boundaryType > 0 || this.destroyed)
			{
				return;
			}
			// Columns are spaced 1.5 longest radii apart. In odd columns y is offset by one
			// shortest radius, so slot y is even in even columns and odd in odd columns. For
			// column 1 at y = 2.9r: (r + 2.9r) / 2r = 1.95, which rounds to 2, then 2 × 2 - 1 = 3,
			// so y = 3r.
			float column = Mathf.Round(base.transform.position.x / (this.manager.longestHexagonRadius * 1.5f));
			Vector2 gridPos = new Vector2(column, Mathf.Round((column % 2f * this.manager.shortestHexagonRadius + base.transform.position.y) / (this.manager.shortestHexagonRadius * 2f)) * 2f - column % 2f);
			base.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			base.transform.position = new Vector2(gridPos.x * this.manager.longestHexagonRadius * 1.5f, gridPos.y * this.manager.shortestHexagonRadius);
			// numberOfUnsnapped must go down exactly once per snap. Every path that sets snapped
			// to true checks the old value first.
			if (!this.snapped)
			{
				this.manager.numberOfUnsnapped--;
			}
			this.snapped = true;
			this.hexPosition = this.manager.TransformToHexCoord(gridPos);
			this.lastHexPosition = this.hexPosition;
		}

		/// <summary>
		/// Runs every physics step. It first marks the tile unsnapped, counting it, then re-snaps
		/// it if it is slow and near a slot. The unsnapped count therefore rises and falls again
		/// each step for a resting tile.
		/// </summary>
		public void Settle()
		{
			if (this.destroyed)
			{
				return;
			}
			float column = Mathf.Round(base.transform.position.x / (this.manager.longestHexagonRadius * 1.5f));
			float epsilon = 0.3f;
			// A tile resting on support has its vertical speed zeroed. Support means a tile below,
			// or tiles on both lower diagonals. Horizontal drift is kept so the tile can still
			// slide into place.
			if (Mathf.Abs(base.transform.position.x - column * this.manager.longestHexagonRadius * 1.5f) < this.manager.longestHexagonRadius * 0.5f && ((this.neighbours[1] != null && this.IsTouching(this.neighbours[1], 1, epsilon)) || (this.neighbours[0] != null && this.neighbours[2] != null && this.IsTouching(this.neighbours[0], 0, epsilon) && this.IsTouching(this.neighbours[2], 2, epsilon))))
			{
				base.GetComponent<Rigidbody2D>().velocity = new Vector2(base.GetComponent<Rigidbody2D>().velocity.x, 0f);
			}
			if (this.snapped && this.boundaryType == BoundaryType.free)
			{
				this.manager.numberOfUnsnapped++;
			}
			this.snapped = false;
			this.velocity = ((Vector2)base.transform.position - this.lastPos) / Time.deltaTime;
			// Slow enough means any of these: below the speed threshold; no vertical motion at
			// all; or falling straight down slower than one fifteenth of the gravity step.
			bool slowEnough = base.GetComponent<Rigidbody2D>().velocity.magnitude < this.manager.cVelocityTreshold * Time.timeScale || base.GetComponent<Rigidbody2D>().velocity.y == 0f || (base.GetComponent<Rigidbody2D>().velocity.x == 0f && base.GetComponent<Rigidbody2D>().velocity.y > -this.manager.cGravityMagnitude * Time.timeScale * (base.GetComponent<Rigidbody2D>().gravityScale * 0.066666f) && base.GetComponent<Rigidbody2D>().velocity.y < 0f);
			bool closeToSlot = false;
			if (slowEnough)
			{
				Vector2 gridPos = new Vector2(column, Mathf.Round((column % 2f * this.manager.shortestHexagonRadius + base.transform.position.y) / (this.manager.shortestHexagonRadius * 2f)) * 2f - column % 2f);
				// While a new line is being generated, only wall tiles may snap.
				closeToSlot = ((Vector3)new Vector2(gridPos.x * this.manager.longestHexagonRadius * 1.5f, gridPos.y * this.manager.shortestHexagonRadius) - base.transform.position).magnitude < this.manager.cSnapTreshold && (!this.manager.lineGenerationInProgress || this.boundaryType > 0);
				if (closeToSlot)
				{
					base.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					Vector3 newHexPosition = this.manager.TransformToHexCoord(gridPos);
					// The position is forced only when the slot changed, so a tile that stays in
					// the same slot is not teleported.
					if (!this.snapped && this.hexPosition != newHexPosition)
					{
						base.transform.position = new Vector2(gridPos.x * this.manager.longestHexagonRadius * 1.5f, gridPos.y * this.manager.shortestHexagonRadius);
					}
					if (!this.snapped && this.boundaryType == BoundaryType.free)
					{
						this.manager.numberOfUnsnapped--;
					}
					this.snapped = true;
					this.adjusted = false;
					this.hexPosition = newHexPosition;
					// A chain check runs only when the tile moved to another column or down a row,
					// and only outside freeze with the game ready and no rock on the tile. A zero
					// lastHexPosition means the tile was never placed, so no check is made.
					if (this.manager.chainReactions && this.isPartOfActiveCrystals && !this.manager.freezeON && this.manager.gameReady && this.rockLevel == 0 && ((this.hexPosition - this.lastHexPosition).x != 0f || (this.hexPosition - this.lastHexPosition).y < 0f))
					{
						if (this.lastHexPosition != new Vector3(0f, 0f, 0f) && (this.snappedFirstTime || this.crushingFromBeginning))
						{
							this.manager.CrushChain(this.manager.FindChain(this, this.hexPosition), this.hexPosition, true);
						}
					}
					// The first snap is recorded only at rows with y - z <= 21, so snaps during
					// the drop-in from above do not count.
					if (!this.snappedFirstTime && this.hexPosition.y - this.hexPosition.z <= 21f)
					{
						this.snappedFirstTime = true;
					}
				}
			}
			// A tile that is nearly stopped but not in a slot gets its speed raised back to
			// cMinMagnitude. This keeps it moving so it cannot stall between slots.
			if ((!slowEnough || !closeToSlot) && (base.GetComponent<Rigidbody2D>().velocity.y <= 0f && base.GetComponent<Rigidbody2D>().velocity.magnitude < this.manager.cMinMagnitude && !this.manager.gamePaused && !this.manager.lineGenerationInProgress))
			{
				if (base.GetComponent<Rigidbody2D>().velocity.magnitude > 0f)
				{
					if (!this.manager.lineGenerationInProgress)
					{
						// The vertical speed is kept and the horizontal speed is rebuilt to keep
						// the sign of x, so that the total equals cMinMagnitude. For example, with
						// cMinMagnitude 5 and vy -3, vx becomes ±4. When vx is 0 the divisor is 1,
						// which gives a zero direction.
						base.GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Sqrt(this.manager.cMinMagnitude * this.manager.cMinMagnitude - base.GetComponent<Rigidbody2D>().velocity.y * base.GetComponent<Rigidbody2D>().velocity.y) * (base.GetComponent<Rigidbody2D>().velocity.x / ((Mathf.Abs(base.GetComponent<Rigidbody2D>().velocity.x) == 0f) ? 1f : Mathf.Abs(base.GetComponent<Rigidbody2D>().velocity.x))), base.GetComponent<Rigidbody2D>().velocity.y);
						// A tile already resting on one below and sliding left is turned to slide
						// right once. The adjusted flag, cleared on snap, prevents it flipping
						// back and forth.
						if (this.neighbours[1] != null && this.IsTouching(this.neighbours[1], 1, 0.2f) && !this.adjusted && base.GetComponent<Rigidbody2D>().velocity.x < 0f)
						{
							base.GetComponent<Rigidbody2D>().velocity = new Vector2(-base.GetComponent<Rigidbody2D>().velocity.x, 0f);
							this.adjusted = true;
						}
					}
				}
				else if (base.GetComponent<Rigidbody2D>().velocity.magnitude == 0f && !this.snapped)
				{
					base.GetComponent<Rigidbody2D>().velocity = new Vector2(this.manager.cMinMagnitude, 0f);
				}
			}
			this.lastHexPosition = this.hexPosition;
			this.lastPos = base.transform.position;
		}

		/// <summary>
		/// Fires a rune once. The type is reset to normal so it cannot fire again. The tile gets
		/// one rock level and keeps a glow tied to the activation time.
		/// </summary>
		private void ActivateDarkRune()
		{
			GameObject rune = UnityEngine.Object.Instantiate<GameObject>(this.manager.darkRunePrefab);
			rune.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, rune.transform.position.z);
			if (this.type == Crystal.Type.darkMono)
			{
				this.AddRockLevel(1);
				this.glowing = Crystal.Type.darkMono;
				this.type = Crystal.Type.normal;
				this.manager.DrainColors(this);
				this.manager.containsMono = false;
				this.manager.AddTimer(this.manager.monoDuration, new Color(0.5f, 0.5f, 0.5f), this.manager.darkRunePrefab.GetComponent<SpriteRenderer>().sprite, Timer.Type.Mono);
				this.colorDrained = true;
				this.glowingStartTime = this.manager.monoTimeActivated;
				return;
			}
			if (this.type == Crystal.Type.darkRockOn)
			{
				this.AddRockLevel(1);
				this.glowing = Crystal.Type.darkRockOn;
				this.type = Crystal.Type.normal;
				this.manager.RockOn(this);
				this.manager.containsRockOn = false;
				this.manager.AddTimer(this.manager.rockOnDuration, new Color(0.7f, 0.3f, 0.3f), this.manager.darkRunePrefab.GetComponent<SpriteRenderer>().sprite, Timer.Type.RockOn);
				this.timeOfLastRockOn = this.manager.rockOnTimeActivated;
				this.rockAdded = true;
				this.glowingStartTime = this.manager.rockOnTimeActivated;
			}
		}

		public void AddRockLevel(int level)
		{
			this.CoverByRock(this.rockLevel + level);
		}

		/// <summary>
		/// Rolls for a bonus only when a real rock level comes off, not one that rock-on added. A
		/// non-zero roll maps to bomb type roll - 1.
		/// </summary>
		public void RemoveRockLevel(int level)
		{
			int bombRoll = this.manager.SmartBombOccurenceProbability();
			if (this.rockLevel > 0 && !this.rockAdded && bombRoll != 0)
			{
				this.manager.AddNewSmartBombToSlot((HoneycombHexGameManager.SmartBombType)(bombRoll - 1), base.transform.position);
			}
			// Breaking the rock of a glowing source ends its effect early. For rock-on, every tile
			// rocked by the same activation is reverted before the activation time is cleared,
			// because the filter matches on that time.
			if (!this.rockAdded)
			{
				if (this.glowing == Crystal.Type.darkMono)
				{
					this.manager.monoTimeActivated = 0f;
					Timer timer = this.manager.timers.Find((Timer x) => x.type == Timer.Type.Mono);
					if (timer != null)
					{
						timer.SetCountDown(0f);
					}
				}
				else if (this.glowing == Crystal.Type.darkRockOn)
				{
					foreach (Crystal crystal in this.manager.activeCrystals.FindAll((Crystal x) => x.timeOfLastRockOn == this.manager.rockOnTimeActivated && x.rockAdded))
					{
						if (!(crystal == null) && !crystal.destroyed)
						{
							crystal.RockOn(false);
						}
					}
					this.manager.rockOnTimeActivated = 0f;
					Timer timer2 = this.manager.timers.Find((Timer x) => x.type == Timer.Type.RockOn);
					if (timer2 != null)
					{
						timer2.SetCountDown(0f);
					}
				}
				this.glowing = Crystal.Type.normal;
			}
			this.CoverByRock(this.rockLevel - level);
		}

		/// <summary>
		/// Clamps the level to 0..maxRockLevel. Reaching 0 fires any pending rune, which covers the
		/// tile again, or else restores the hex sprite. The colour shown is mono if the tile was
		/// drained while covered.
		/// </summary>
		public void CoverByRock(int i)
		{
			if (i > this.manager.maxRockLevel)
			{
				i = this.manager.maxRockLevel;
			}
			if (i < 0)
			{
				i = 0;
			}
			this.rockLevel = i;
			if (this.rockLevel == 0)
			{
				if (this.type == Crystal.Type.darkMono || this.type == Crystal.Type.darkRockOn)
				{
					this.ActivateDarkRune();
					return;
				}
				if (this.colorDrained)
				{
					this.spriteRenderer.color = this.manager.monoColor;
				}
				else
				{
					this.spriteRenderer.color = Color.white;
				}
				this.spriteRenderer.sprite = this.manager.hexSprites[this.hexSpriteIndex];
				return;
			}
			this.spriteRenderer.sprite = this.manager.rockSprites[this.rockLevel];
			if (this.glowing == Crystal.Type.normal)
			{
				this.spriteRenderer.color = Color.white;
			}
		}

		/// <summary>
		/// A rock-covered tile absorbs a crush by losing one level. rockAdded is cleared first so
		/// that the level counts as real rock, for the bonus roll and to end any source glow.
		/// </summary>
		public void Crush()
		{
			this.manager.timeOfLastChange = Time.time;
			if (this.rockLevel > 0)
			{
				this.rockAdded = false;
				this.RemoveRockLevel(1);
				return;
			}
			// A second crush is ignored so the unsnapped count and the list removals happen only
			// once.
			if (this.destroyed)
			{
				return;
			}
			this.destroyed = true;
			if (!this.snapped)
			{
				this.manager.numberOfUnsnapped--;
			}
			// Undoes a pending switch selection when the selected tile disappears.
			if (this.manager.switchControlInProgress && this.manager.switchControlFirstSelected[this.manager.switchControlFirstSelected.Count - 1] == this)
			{
				this.manager.switchControlInProgress = false;
				this.manager.switchControlFirstSelected.Remove(this);
				if (this.manager.waitToRest)
				{
					this.manager.FreezeCrystals(false);
				}
			}
			if (this.manager.smartBombDraggingInProgress && this.manager.smartBombDragTarget == this)
			{
				this.manager.smartBombDragTarget = null;
			}
			// In puzzle mode, clearing the last tile ends the game.
			this.manager.activeCrystals.Remove(this);
			if (this.manager.puzzleModeEnabled && this.manager.activeCrystals.Count == 0)
			{
				this.manager.GameOver();
			}
			base.StartCoroutine(this.Destroy());
		}

		public void OnMouseDown()
		{
			this.OnPointerDown();
		}

		public void OnMouseUp()
		{
			this.OnPointerUp();
		}

		public void OnMouseExit()
		{
			this.OnPointerExit();
		}

		public void OnMouseEnter()
		{
			this.OnPointerEnter();
		}

		public void OnPointerDown()
		{
			if (this.manager.gameOver || this.manager.gamePaused)
			{
				return;
			}
			if (this.boundaryType > 0)
			{
				return;
			}
			// A tap while things are still moving forces all tiles into slots first. With
			// waitToRest set, input is then refused until everything has snapped.
			if (!this.snapped || (!this.manager.allSnapped && this.manager.waitToRest))
			{
				this.manager.TryBruteForceSettle();
			}
			if (this.manager.waitToRest && !this.manager.allSnapped)
			{
				return;
			}
			// Busy, covered, unsnapped or swap-bound tiles cannot start a selection.
			if (!this.snapped || this.isActive > 0 || this.rockLevel > 0 || this.manager.drawControlInProgress || this.crystalToSwap != null)
			{
				return;
			}
			if (this.manager.waitToRest && this.manager.switchControlFirstSelected.Count > 0 && !this.manager.switchControlInProgress)
			{
				return;
			}
			if (this.manager.controlMode == HoneycombHexGameManager.ControlMode.drawAndSwitch || this.manager.controlMode == HoneycombHexGameManager.ControlMode.switchMode)
			{
				base.StartCoroutine(this.AlterScale(this.manager.cSwitchMiniatureFactor, 0, true));
			}
			else if (this.manager.controlMode == HoneycombHexGameManager.ControlMode.drawMode)
			{
				base.StartCoroutine(this.AlterScale(this.manager.cDrawMiniatureFactor, 0, true));
			}
			if (this.manager.waitToRest)
			{
				this.manager.FreezeCrystals(true);
			}
			this.manager.drawControlInProgress = true;
			this.manager.controlChainSelected.Add(this);
		}

		/// <summary>
		/// Releases the gesture. A single selected tile acts as a switch tap: either the first
		/// pick, or a second pick that swaps with the first if it is adjacent and a different
		/// colour. Two different-coloured adjacent tiles from a drag swap directly. Three or more
		/// tiles form a chain that is crushed only if every step is a real positional neighbour and
		/// no tile is destroyed.
		/// </summary>
		public void OnPointerUp()
		{
			if (this.manager.gameOver || this.manager.gamePaused)
			{
				return;
			}
			this.manager.ActionAfterUserInput();
			if (this.manager.controlChainSelected.Count == 1 && !this.destroyed)
			{
				if (this.manager.controlMode == HoneycombHexGameManager.ControlMode.drawAndSwitch || this.manager.controlMode == HoneycombHexGameManager.ControlMode.switchMode)
				{
					if (!this.manager.switchControlInProgress)
					{
						if (this.manager.waitToRest)
						{
							this.manager.FreezeCrystals(true);
						}
						this.manager.switchControlInProgress = true;
						this.manager.switchControlFirstSelected.Add(this);
						if (this.manager.controlMode == HoneycombHexGameManager.ControlMode.switchMode)
						{
							base.StartCoroutine(this.AlterScale(this.manager.cSwitchMiniatureFactor, 0, true));
						}
					}
					else
					{
						this.manager.switchControlInProgress = false;
						// A swap needs distance 1 and different colours. A failed second pick
						// releases the first tile. If the second tile is another tile, it becomes
						// the new first pick.
						if (this.manager.switchControlFirstSelected[this.manager.switchControlFirstSelected.Count - 1].DistanceToCrystal(this) == 1 && this.manager.switchControlFirstSelected[this.manager.switchControlFirstSelected.Count - 1].color != this.color && this.crystalToSwap == null)
						{
							this.crystalToSwap = this.manager.switchControlFirstSelected[this.manager.switchControlFirstSelected.Count - 1];
							this.manager.switchControlFirstSelected[this.manager.switchControlFirstSelected.Count - 1].crystalToSwap = this;
							base.StartCoroutine(this.AlterScale(this.manager.cSwitchMiniatureFactor, 1, true));
						}
						else
						{
							base.StartCoroutine(this.manager.switchControlFirstSelected[this.manager.switchControlFirstSelected.Count - 1].AlterScale(1f, 2, true));
							if (this.manager.switchControlFirstSelected[this.manager.switchControlFirstSelected.Count - 1].DistanceToCrystal(this) != 0)
							{
								if (this.manager.waitToRest)
								{
									this.manager.FreezeCrystals(true);
								}
								this.manager.switchControlInProgress = true;
								this.manager.switchControlFirstSelected.Add(this);
							}
						}
					}
				}
				else
				{
					if (this.manager.waitToRest)
					{
						this.manager.FreezeCrystals(true);
					}
					base.StartCoroutine(this.AlterScale(1f, 3, false));
				}
			}
			if (this.manager.drawControlInProgress)
			{
				if (this.manager.controlMode == HoneycombHexGameManager.ControlMode.drawAndSwitch || this.manager.controlMode == HoneycombHexGameManager.ControlMode.switchMode)
				{
					if (this.manager.controlChainSelected.Count == 2 && this.manager.controlChainSelected[0].color != this.manager.controlChainSelected[1].color)
					{
						if (!this.manager.controlChainSelected[0].destroyed && !this.manager.controlChainSelected[1].destroyed && this.manager.controlChainSelected[0].DistanceToCrystal(this.manager.controlChainSelected[1]) == 1 && this.manager.AreTheyRealNeighboursByPosition(this.manager.controlChainSelected[0], this.manager.controlChainSelected[1]))
						{
							if (this.manager.waitToRest)
							{
								this.manager.FreezeCrystals(true);
							}
							this.manager.switchControlFirstSelected.Add(this.manager.controlChainSelected[0]);
							this.manager.controlChainSelected[0].crystalToSwap = this.manager.controlChainSelected[1];
							this.manager.controlChainSelected[1].crystalToSwap = this.manager.controlChainSelected[0];
							base.StartCoroutine(this.manager.controlChainSelected[1].AlterScale(this.manager.cSwitchMiniatureFactor, 1, true));
						}
						else
						{
							if (this.manager.waitToRest)
							{
								this.manager.FreezeCrystals(true);
							}
							base.StartCoroutine(this.manager.controlChainSelected[0].AlterScale(1f, 3, false));
							base.StartCoroutine(this.manager.controlChainSelected[1].AlterScale(1f, 0, false));
						}
					}
				}
				if ((this.manager.controlChainSelected.Count == 2 && this.manager.controlChainSelected[0].color == this.manager.controlChainSelected[1].color) || this.manager.controlMode == HoneycombHexGameManager.ControlMode.drawMode)
				{
					if (this.manager.controlChainSelected.Count == 2)
					{
						if (this.manager.waitToRest)
						{
							this.manager.FreezeCrystals(true);
						}
						base.StartCoroutine(this.manager.controlChainSelected[0].AlterScale(1f, 3, false));
						base.StartCoroutine(this.manager.controlChainSelected[1].AlterScale(1f, 0, false));
					}
				}
				if (this.manager.controlChainSelected.Count > 2)
				{
					bool chainValid = true;
					// The last element has no successor, so its destroyed state is checked
					// separately after the loop.
					for (int index = 0; index < this.manager.controlChainSelected.Count - 1; index++)
					{
						if (!this.manager.AreTheyRealNeighboursByPosition(this.manager.controlChainSelected[index], this.manager.controlChainSelected[index + 1]) || this.manager.controlChainSelected[index].destroyed)
						{
							chainValid = false;
							break;
						}
					}
					if (this.manager.controlChainSelected[this.manager.controlChainSelected.Count - 1].destroyed)
					{
						chainValid = false;
					}
					if (chainValid)
					{
						// The manager is told about the chain before the tiles are crushed.
						this.manager.ActionAfterCrushingSeveralCrystals(this.manager.controlChainSelected, true);
						foreach (Crystal crystal in this.manager.controlChainSelected)
						{
							crystal.Crush();
						}
					}
					else
					{
						if (this.manager.waitToRest)
						{
							this.manager.FreezeCrystals(true);
						}
						base.StartCoroutine(this.manager.controlChainSelected[0].AlterScale(1f, 3, false));
						foreach (Crystal crystal2 in this.manager.controlChainSelected.GetRange(1, this.manager.controlChainSelected.Count - 1))
						{
							base.StartCoroutine(crystal2.AlterScale(1f, 0, false));
						}
					}
				}
				if (this.manager.waitToRest)
				{
					this.manager.FreezeCrystals(false);
				}
				this.manager.drawControlInProgress = false;
			}
			// The selection always ends with the release, whatever branch ran.
			this.manager.controlChainSelected.Clear();
		}

		public void OnPointerExit()
		{
			if (this.manager.gameOver || this.manager.gamePaused)
			{
				return;
			}
			if (this.manager.smartBombDraggingInProgress && this.manager.smartBombDragTarget == this)
			{
				this.manager.smartBombDragTarget = null;
			}
		}

		/// <summary>
		/// Extends a drag. Entering a tile already in the chain trims everything after it, which
		/// allows backtracking. Only an adjacent tile can be added. Beyond the second tile it must
		/// match both earlier colours. In draw mode it must match the first, and in switch mode the
		/// chain stops at two tiles.
		/// </summary>
		public void OnPointerEnter()
		{
			if (this.manager.gameOver || this.manager.gamePaused)
			{
				return;
			}
			if (this.boundaryType > 0)
			{
				return;
			}
			if (this.rockLevel > 0)
			{
				return;
			}
			// -1 means the tile is not in the chain yet. A busy tile may only be re-entered if it
			// is already in the chain.
			int alreadyPickedUp = this.manager.controlChainSelected.FindIndex((Crystal x) => x == this);
			if (this.isActive > 0 && alreadyPickedUp == -1)
			{
				return;
			}
			if (this.manager.drawControlInProgress)
			{
				if (this.manager.switchControlInProgress)
				{
					this.manager.switchControlInProgress = false;
					base.StartCoroutine(this.manager.switchControlFirstSelected[this.manager.switchControlFirstSelected.Count - 1].AlterScale(1f, 2, false));
				}
				if (alreadyPickedUp != -1)
				{
					foreach (Crystal crystal in this.manager.controlChainSelected.GetRange(alreadyPickedUp + 1, this.manager.controlChainSelected.Count - alreadyPickedUp - 1))
					{
						base.StartCoroutine(crystal.AlterScale(1f, 0, false));
					}
					this.manager.controlChainSelected.RemoveRange(alreadyPickedUp + 1, this.manager.controlChainSelected.Count - alreadyPickedUp - 1);
				}
				if (this.manager.controlChainSelected[this.manager.controlChainSelected.Count - 1].DistanceToCrystal(this) == 1)
				{
					if (this.crystalToSwap != null)
					{
						return;
					}
					if (this.manager.controlChainSelected.Count > 1 && (this.color != this.manager.controlChainSelected[0].color || this.color != this.manager.controlChainSelected[1].color))
					{
						return;
					}
					if (this.manager.controlMode == HoneycombHexGameManager.ControlMode.drawMode && this.color != this.manager.controlChainSelected[0].color)
					{
						return;
					}
					if (this.manager.controlMode == HoneycombHexGameManager.ControlMode.switchMode && this.manager.controlChainSelected.Count == 2)
					{
						return;
					}
					this.manager.controlChainSelected.Add(this);
					this.manager.PlayPathLinkSound();
				}
				if ((this.manager.controlChainSelected.Count == 2 && this.manager.controlChainSelected[0].color != this.manager.controlChainSelected[1].color) || this.manager.controlChainSelected.Count == 1)
				{
					if (this.manager.controlMode == HoneycombHexGameManager.ControlMode.switchMode || this.manager.controlMode == HoneycombHexGameManager.ControlMode.drawAndSwitch)
					{
						foreach (Crystal crystal2 in this.manager.controlChainSelected)
						{
							base.StartCoroutine(crystal2.AlterScale(this.manager.cSwitchMiniatureFactor, 0, true));
						}
						return;
					}
				}
				foreach (Crystal crystal3 in this.manager.controlChainSelected)
				{
					base.StartCoroutine(crystal3.AlterScale(this.manager.cDrawMiniatureFactor, 0, true));
				}
			}
		}

		/// <summary>
		/// Hex distance in cube coordinates: half the sum of the axis differences. For (1, -1, 0)
		/// against (0, 0, 0) that is 2 / 2 = 1, an adjacent tile.
		/// </summary>
		public int DistanceToCrystal(Crystal c)
		{
			return (int)((Mathf.Abs(c.hexPosition.x - this.hexPosition.x) + Mathf.Abs(c.hexPosition.y - this.hexPosition.y) + Mathf.Abs(c.hexPosition.z - this.hexPosition.z)) / 2f);
		}

		public int DistanceToCrystal(Vector3 v)
		{
			return (int)((Mathf.Abs(v.x - this.hexPosition.x) + Mathf.Abs(v.y - this.hexPosition.y) + Mathf.Abs(v.z - this.hexPosition.z)) / 2f);
		}

		/// <summary>
		/// Builds a regular hexagon with a flat top and bottom, with circumradius cColliderA ×
		/// cColliderThreshold. Vertices are ordered clockwise from the upper right.
		/// </summary>
		public void FixCollider()
		{
			float cColliderA = this.manager.cColliderA;
			float cColliderThreshold = this.manager.cColliderThreshold;
			PolygonCollider2D polygonCollider = base.GetComponent<PolygonCollider2D>();
			Vector2[] points = new Vector2[6];
			float halfA = cColliderA * 0.5f;
			float scaledSqrt3 = Mathf.Sqrt(3f) * cColliderThreshold;
			points[0] = new Vector2(halfA * cColliderThreshold, halfA * scaledSqrt3);
			points[1] = new Vector2(cColliderA * cColliderThreshold, 0f * cColliderThreshold);
			points[2] = new Vector2(halfA * cColliderThreshold, -halfA * scaledSqrt3);
			points[3] = new Vector2(-halfA * cColliderThreshold, -halfA * scaledSqrt3);
			points[4] = new Vector2(-cColliderA * cColliderThreshold, 0f * cColliderThreshold);
			points[5] = new Vector2(-halfA * cColliderThreshold, halfA * scaledSqrt3);
			polygonCollider.points = points;
		}

		public void SetPosition(int x, int y)
		{
			HoneycombHexGameManager gameManager = Camera.main.GetComponent<HoneycombHexGameManager>();
			float sqrt3 = Mathf.Sqrt(3f);
			// x is scaled by (R√3/2)·√3 = 1.5R, the column spacing. y is scaled by R√3/2. For
			// example, with R = 1, (2, 3) maps to (3, 2.598).
			base.transform.position = new Vector2((float)x * (gameManager.longestHexagonRadius * 0.5f * sqrt3) * sqrt3, (float)y * (gameManager.longestHexagonRadius * 0.5f * sqrt3));
		}

		/// <summary>
		/// The tile turns invisible and inert at once, but the object lives on for 5 s. If it
		/// started a still-open drag when removed, that drag is then cancelled.
		/// </summary>
		private IEnumerator Destroy()
		{
			if (this.iceCover != null)
			{
				UnityEngine.Object.Destroy(this.iceCover);
			}
			this.spriteRenderer.enabled = false;
			base.GetComponent<Collider2D>().enabled = false;
			base.GetComponent<Rigidbody2D>().Sleep();
			base.GetComponent<Rigidbody2D>().isKinematic = true;
			yield return new WaitForSeconds(5f);
			if (this.manager.drawControlInProgress && this.manager.controlChainSelected[0] == this)
			{
				this.manager.drawControlInProgress = false;
				this.manager.controlChainSelected.Clear();
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}

		/// <summary>
		/// Animates the sprite and ice scale toward requiredScale at 3 units per second, with slow
		/// motion compensated. Any swap is waited out first. A forced call takes the newest frame
		/// stamp and holds isActive for its duration. Older loops stop once a newer forced call
		/// starts. After the animation, or at once if the tile is gone, the phase step runs: 1
		/// starts a swap, 2 and 4 drop the first switch pick, 4 and 5 check for chains.
		/// </summary>
		public IEnumerator AlterScale(float requiredScale, int phase, bool force)
		{
			if (this != null && !this.destroyed)
			{
				if (force)
				{
					this.lastCoroutineTime = Time.frameCount;
				}
				int frameCount = this.lastCoroutineTime;
				while (this.isActive > 0)
				{
					yield return null;
				}
				float defaultScale = 1f;
				float speed = 3f;
				float initialScale = base.transform.Find("SpriteChild").transform.localScale.x / defaultScale;
				float currentScale = initialScale;
				if (force)
				{
					this.isActive++;
				}
				while (Mathf.Abs(currentScale - initialScale) < Mathf.Abs(requiredScale - initialScale) && requiredScale - initialScale != 0f && this.lastCoroutineTime <= frameCount)
				{
					float step = speed * Time.deltaTime;
					if (this.manager.slowMotionON)
					{
						step /= this.manager.slowMotionTimeScale;
					}
					currentScale += step * ((requiredScale - initialScale) / Mathf.Abs(requiredScale - initialScale));
					if (Mathf.Abs(currentScale - initialScale) > Mathf.Abs(requiredScale - initialScale))
					{
						currentScale = requiredScale;
					}
					base.gameObject.transform.Find("SpriteChild").transform.localScale = new Vector3(currentScale * defaultScale, currentScale * defaultScale, 1f);
					if (this.iceCover != null)
					{
						this.iceCover.transform.localScale = new Vector3(currentScale * defaultScale, currentScale * defaultScale, 1f);
					}
					yield return null;
					if (this.destroyed)
					{
						break;
					}
				}
				if (force)
				{
					this.isActive--;
				}
			}
			switch (phase)
			{
			case 1:
				// This increment is balanced by the second decrement on c1 at the end of Swap.
				this.isActive++;
				base.StartCoroutine(this.Swap(this, this.crystalToSwap));
				break;
			case 2:
				this.manager.switchControlFirstSelected.RemoveAt(0);
				if (this.manager.waitToRest)
				{
					this.manager.FreezeCrystals(false);
				}
				break;
			case 3:
				if (this.manager.waitToRest)
				{
					this.manager.FreezeCrystals(false);
				}
				break;
			case 4:
				this.manager.switchControlFirstSelected.RemoveAt(0);
				if (this.manager.waitToRest)
				{
					this.manager.FreezeCrystals(false);
				}
				if (this.manager.autoCrush && !this.manager.freezeON && !this.destroyed)
				{
					this.manager.CrushChain(this.manager.FindChain(base.GetComponent<Crystal>(), this.hexPosition), this.hexPosition, true);
				}
				break;
			case 5:
				if (this.manager.autoCrush && !this.manager.freezeON && !this.destroyed)
				{
					this.manager.CrushChain(this.manager.FindChain(base.GetComponent<Crystal>(), this.hexPosition), this.hexPosition, true);
				}
				break;
			}
		}

		/// <summary>
		/// Two hidden copies hold both slots while the real tiles move kinematically without
		/// colliders, so neighbours do not fall into the gap. The tiles also trade velocities,
		/// slots and neighbour arrays.
		/// </summary>
		private IEnumerator Swap(Crystal c1, Crystal c2)
		{
			this.manager.PlaySwapSound();
			Vector2 velocity1 = c1.GetComponent<Rigidbody2D>().velocity;
			Vector2 velocity2 = c2.GetComponent<Rigidbody2D>().velocity;
			GameObject inv1 = UnityEngine.Object.Instantiate<GameObject>(this.manager.crystalPrefab);
			inv1.transform.position = c1.transform.position;
			inv1.GetComponent<Crystal>().FixCollider();
			inv1.transform.Find("SpriteChild").GetComponent<SpriteRenderer>().enabled = false;
			inv1.GetComponent<Crystal>().isActive = 1;
			inv1.GetComponent<Crystal>().snapped = true;
			GameObject inv2 = UnityEngine.Object.Instantiate<GameObject>(this.manager.crystalPrefab);
			inv2.transform.position = c2.transform.position;
			inv2.GetComponent<Crystal>().FixCollider();
			inv2.transform.Find("SpriteChild").GetComponent<SpriteRenderer>().enabled = false;
			inv2.GetComponent<Crystal>().isActive = 1;
			inv2.GetComponent<Crystal>().snapped = true;
			this.manager.invisibleSwappingCrystals.Add(inv1);
			this.manager.invisibleSwappingCrystals.Add(inv2);
			c1.isActive++;
			c2.isActive++;
			c1.GetComponent<Collider2D>().enabled = false;
			c2.GetComponent<Collider2D>().enabled = false;
			c1.GetComponent<Rigidbody2D>().isKinematic = true;
			c2.GetComponent<Rigidbody2D>().isKinematic = true;
			float speed = 40f;
			Vector3 direction = (c2.gameObject.transform.position - c1.gameObject.transform.position).normalized;
			Vector3 direction2 = (c1.gameObject.transform.position - c2.gameObject.transform.position).normalized;
			float restDist = (c1.gameObject.transform.position - c2.gameObject.transform.position).magnitude;
			while (restDist > 0f)
			{
				float step = speed * Time.deltaTime;
				if (this.manager.slowMotionON)
				{
					step /= this.manager.slowMotionTimeScale;
				}
				if (restDist > step)
				{
					restDist -= step;
				}
				else
				{
					step = restDist;
					restDist = 0f;
				}
				c1.gameObject.transform.position = c1.gameObject.transform.position + direction * step;
				c2.gameObject.transform.position = c2.gameObject.transform.position + direction2 * step;
				yield return null;
			}
			// Exchanges the slots without a temporary. With a and b: a becomes a + b, then b = (a
			// + b) - b = a, then a = (a + b) - a = b.
			c1.hexPosition += c2.hexPosition;
			c2.hexPosition = c1.hexPosition - c2.hexPosition;
			c2.lastHexPosition = c2.hexPosition;
			c1.hexPosition = c1.hexPosition - c2.hexPosition;
			c1.lastHexPosition = c1.hexPosition;
			c1.GetComponent<Rigidbody2D>().isKinematic = false;
			c2.GetComponent<Rigidbody2D>().isKinematic = false;
			c1.GetComponent<Rigidbody2D>().velocity = velocity2;
			c2.GetComponent<Rigidbody2D>().velocity = velocity1;
			if (!c1.destroyed)
			{
				c1.GetComponent<Collider2D>().enabled = true;
			}
			if (!c2.destroyed)
			{
				c2.GetComponent<Collider2D>().enabled = true;
			}
			c1.isActive--;
			c1.isActive--;
			c2.isActive--;
			this.manager.invisibleSwappingCrystals.Remove(inv1);
			this.manager.invisibleSwappingCrystals.Remove(inv2);
			// The hidden copies may have become unsnapped while they existed. Their count is taken
			// back before they are destroyed.
			if (!inv1.GetComponent<Crystal>().snapped)
			{
				this.manager.numberOfUnsnapped--;
			}
			if (!inv2.GetComponent<Crystal>().snapped)
			{
				this.manager.numberOfUnsnapped--;
			}
			UnityEngine.Object.Destroy(inv1);
			UnityEngine.Object.Destroy(inv2);
			// The arrays are exchanged whole. Links held by other tiles still point to the old
			// tile.
			Crystal[] swappedNeighbours = c1.neighbours;
			c1.neighbours = c2.neighbours;
			c2.neighbours = swappedNeighbours;
			c1.crystalToSwap = null;
			c2.crystalToSwap = null;
			base.StartCoroutine(c1.AlterScale(1f, 4, false));
			base.StartCoroutine(c2.AlterScale(1f, 5, false));
		}

		[HideInInspector]
		public Crystal[] neighbours = new Crystal[6];

		private bool snappedFirstTime;

		public int hexSpriteIndex;

		public SpriteRenderer spriteRenderer;

		public enum Type
		{
			normal = 0,
			darkMono = 1,
			darkRockOn = 2
		}
	}
}
