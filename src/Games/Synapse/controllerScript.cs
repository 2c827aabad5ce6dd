using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Games.Synapse
{
    public class controllerScript : MonoBehaviour, IGame
    {
        private GameObject worldObj;

        private const int MAX_DIFF = 2;

        public enum CellType
        {
            Blocker,
            Deflector,
            Key,
            Teleport,
            RotatingDeflector,
            StartPos,
            EndPos,
            Empty
        }

        gridScript grid;

        //rotatingdeflector
        RotatingDeflector r;
        public GameObject localCanvas;
        
        public GameObject gameMasterParent;
        public bool paused;
        public bool started;

        public Vector2 neuronPosition;
        public Vector2 neuronMovement;

        public delegate void updateFunction();
        public updateFunction doUpdate;

        private bool isTouchControlEnabled = true;

        public bool editor;
        public bool gamePaused;

        public CellType selectedCell;

        public int currentLevel;

        private int moves;

        public string minimumMovesString;
        public string minimumTimeString;

        public float speed; // speed   
        public float fastRotateSpeed; // fast rotate speed
        public float slowRotateSpeed; // slow rotate speed

        public GameObject quad; // background image

        private const float EPSILON = 0.0001f;// used to deal with float calculation err

        public Texture runningGameBackground;

        public ParticleSystem teleportParticle;
        private AudioClip pickup;
        private AudioClip thud;
        private AudioClip doorOpenSound;
        private AudioClip levelCompleteSound;
        private AudioClip swish;
        private AudioClip teleport;
        
        public bool gameInitialized;
        public bool levelComplete;

        public GameObject backPlane;

        private float repeatTimer;
        private float repeatInterval = 1f;
        public float offsetY = 0.5f;
        private Coroutine repeatCoroutine;
        private Coroutine scalePlayerAtEnd;

        /// <summary>
        /// Editor validation. It tints each clickable overlay red at 0.3 alpha when its cell is
        /// invalid, and faint black otherwise. It also links teleports into pairs.
        /// </summary>
        public void GridCheck()
        {
            //check to make sure deflectors are only placed on paths that will be crosses to not cause endlos loop

            GameObject[] endobjs = GameObject.FindGameObjectsWithTag("Finish");

            foreach (GameObject obj in endobjs)
            {
                Vector2 pos = obj.GetComponent<ClickAble>().position;

                // Overlays outside the current grid size are ignored, since indexing grid.grid
                // with them would go out of range.
                if ((pos.x >= grid.width) || (pos.y >= grid.height))
                {
                    continue;
                }
                else if (grid.getGridCell(pos) is Deflector)
                {
                    if (((Deflector)grid.grid[(int)pos.x, (int)pos.y].GetComponent<Cell>()).NeedToSkip())
                    {
                        obj.GetComponent<Renderer>().material.color = new Color(1, 0, 0, 0.3f);
                    }
                    else
                    {
                        obj.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 0.05f);
                    }
                }
                else if (grid.getGridCell(pos) is RotatingDeflector)
                {
                    if (((RotatingDeflector)grid.grid[(int)pos.x, (int)pos.y].GetComponent<Cell>()).NeedToSkip())
                    {

                        obj.GetComponent<Renderer>().material.color = new Color(1, 0, 0, 0.3f);
                    }
                    else
                    {
                        obj.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 0.05f);
                    }
                }
                else if (grid.getGridCell(pos) is Teleport)
                {
                    int count = 0;
                    Teleport _t = (Teleport)grid.grid[(int)pos.x, (int)pos.y].GetComponent<Cell>();
                    Teleport _tpair = _t;
                    // Every teleport of the same colour is counted, including this one. Exactly
                    // two makes a valid pair, and only then are the targets linked to each other.
                    // Any other count leaves the old targets in place and shows red.
                    foreach (Vector2 v in Teleport.positions)
                    {
                        Teleport _teleport = (Teleport)grid.grid[(int)v.x, (int)v.y].GetComponent<Cell>();
                        if (_t.colour == _teleport.colour)
                        {
                            if (_t.position != _teleport.position)
                                _tpair = _teleport;
                            count++;
                        }
                    }
                    if (count != 2)
                    {
                        obj.GetComponent<Renderer>().material.color = new Color(1, 0, 0, 0.3f);
                    }
                    else
                    {
                        obj.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 0.05f);
                        _t.target = _tpair.position;
                        _tpair.target = _t.position;
                    }
                }
                else
                {
                    obj.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 0.05f);
                }

            }

            // (-1,-1) marks an unset start or end position. This is only logged and does not block
            // play.
            if(grid.startPosition == new Vector2(-1,-1))
            {
                Debug.Log("Start position not set!");
            }

            if (grid.endPosition == new Vector2(-1, -1))
            {
                Debug.Log("End position not set!");
            }
        }

        public Vector2 GetNeuronPosition()
        {
            return grid.GetNeuronPosition();
        }

        public void PlaySoundPickup(int soundstep)
        {
            // The pitch steps through a minor scale from 523.25 Hz. soundstep wraps every 12, so
            // the thirteenth pickup sounds the same as the first.
            SoundManager.Instance.PlaySFX(pickup, 1f, SoundManager.Instance.GetPitchForScale(soundstep % 12, SoundManager.ScaleMode.Minor, 523.25f * 1), 0, false, false);
        }

        public void PlaySoundThud()
        {
            SoundManager.Instance.PlaySFX(thud, 1f, 1f, 0, false, false);
        }

        public void PlaySoundUnlock()
        {
            SoundManager.Instance.PlaySFX(doorOpenSound, 1.25f, 0.4f, 0, false, false);
        }

        public void PlaySoundSwish()
        {
            SoundManager.Instance.PlaySFX(swish, 1f, 1f, 0, false, false);
        }

        public void PlaySoundTeleport()
        {
            SoundManager.Instance.PlaySFX(teleport, 1f, 1f, 0, false, false);
        }


        public void ArrowPressed(KeyCode k)
        {
            switch (k)
            {
                case KeyCode.UpArrow:

                    //check to see if the user was trying to move the neuron (newMovement.magnitude>0)
                    //then if the neuron has already go to a valid position, check to see if is moving to a valid position
                    //if all satified, then move the neuron

                    if (neuronMovement.Equals(-Vector2.up) || neuronMovement.magnitude==0)
                    {
                        neuronMovement = Vector2.up;
                        moves++;
                    }

                    break;

                case KeyCode.DownArrow:

                    //check to see if the user was trying to move the neuron (newMovement.magnitude>0)
                    //then if the neuron has already go to a valid position, check to see if is moving to a valid position
                    //if all satified, then move the neuron

                    if (neuronMovement.Equals(Vector2.up) || neuronMovement.magnitude == 0)
                    {
                        neuronMovement = -Vector2.up;
                        moves++;
                    }

                    break;


                case KeyCode.LeftArrow:

                    //check to see if the user was trying to move the neuron (newMovement.magnitude>0)
                    //then if the neuron has already go to a valid position, check to see if is moving to a valid position
                    //if all satified, then move the neuron

                    if (neuronMovement.Equals(Vector2.right) || neuronMovement.magnitude == 0)
                    {
                        neuronMovement = -Vector2.right;
                        moves++;
                    }

                    break;


                case KeyCode.RightArrow:

                    //check to see if the user was trying to move the neuron (newMovement.magnitude>0)
                    //then if the neuron has already go to a valid position, check to see if is moving to a valid position
                    //if all satified, then move the neuron

                    if (neuronMovement.Equals(-Vector2.right) || neuronMovement.magnitude == 0)
                    {
                        neuronMovement = Vector2.right;
                        moves++;
                    }
                    break;

            }
        }

        void Start()
        {
            gameMasterParent.name = "GameMasterParent";
            grid = GameObject.Find("Plane").GetComponent<gridScript>();
            grid.transform.position = new Vector3(grid.transform.position.x, grid.transform.position.y+offsetY, 87);
            grid.transform.SetParent(gameMasterParent.transform);
            
            
            pickup = (AudioClip)Resources.LoadAsync("Games/Synapse/Audio/EthnicTrail1").asset;
            thud = (AudioClip)Resources.LoadAsync("Audio/GamesShared/Thud1").asset;
            doorOpenSound = (AudioClip)Resources.LoadAsync("Audio/GamesShared/StoneDrag1").asset;
            swish = (AudioClip)Resources.LoadAsync("Games/Synapse/Slingshot").asset;
            teleport = (AudioClip)Resources.LoadAsync("Audio/GamesShared/teleport_mono").asset;
            levelCompleteSound = (AudioClip)Resources.LoadAsync("Games/Synapse/Audio/CollectedAllKeys").asset;


            // hide the original "world" object in parent scene (for development)
            worldObj = GameObject.Find("World");
            if (worldObj)
            {
                worldObj.SetActive(false);
            }

            Key.numberOfKeys = 0;
            Key.numberOfKeysCollected = 0;
            // Key counters are static and outlive the scene, so they are reset before setup. Level
            // 0 is chosen only after GameBase.Init has finished.
            StartCoroutine(SetupBase());
        }

        void Update()
        {
            // The pause button stays disabled until the game has started, so pausing is not
            // possible during intro or transition states.
            if (!started && SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
            {
                if (GameBase.GetCurrentInstance() != null)
                {
                    GameBase.Instance.SetPauseButtonInteractable(false);
                }
            }
            else
            {
                if (GameBase.GetCurrentInstance() != null)
                {
                    GameBase.Instance.SetPauseButtonInteractable(true);
                }
            }

            if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape))
            {
                if (started)
                {
                    if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
                    {
                        if(GameBase.Instance.IsPauseButtonInteractable())
                        {
                            TogglePause();
                        }
                    }
                    else
                    {
                        TogglePause();
                    }
                }
            }
        }


        void OnApplicationFocus(bool focus)
        {
            // When focus is lost, the game is paused only during Gameplay, outside the editor, and
            // only if it is not already paused. This keeps a double toggle from unpausing it.
            if (SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive() && (focus == false))
            {
                if (!paused)
                {
                    if(!Application.isEditor)
                    {
                        if(GameBase.Instance.GetCurrentState() == GameBase.InternalState.Gameplay)
                        {
                            if(GameBase.Instance.IsPauseButtonInteractable())
                            {
                                TogglePause();
                            }
                        }
                    }
                }
            }
        }

        IEnumerator SetupBase()
        {
            yield return StartCoroutine(GameBase.Instance.Init(this));
            ChangeLevel(0);
            GameBase.Instance.SetGameBaseInGamePauseAction(TogglePause);
        }


        public void ChangeDifficulty(int _value)
        {
        }

        public void ChangeLevel(int _value)
        {
            currentLevel = _value;
        }

        /// <summary>
        /// This runs as doUpdate for the first FixedUpdate after LoadLevel, then replaces itself
        /// with RunningGame. grid.DefineCells has therefore already set startPosition.
        /// </summary>
        void InitialiseGame()
        {
            neuronPosition = grid.startPosition;
            neuronMovement = Vector2.zero;
            doUpdate = RunningGame;

            // Any earlier Repeat is stopped first, so restarting a level never runs two rotation
            // loops at double speed.
            if (repeatCoroutine != null)
            {
                StopCoroutine(repeatCoroutine);
                repeatCoroutine = null;
            }

            repeatCoroutine = StartCoroutine(Repeat());

            gameInitialized = true;
        }

        void RunningGame()
        {
            // Both pause flags are checked. paused is the player toggle, and gamePaused is also
            // set by EndGame and cleared by LoadLevel.
            if(!started || paused || gamePaused) {
                return;
            }

            Vector2 neuronActualPos = new Vector2(grid.neuronActualPosition.x, grid.neuronActualPosition.y);

            Vector2 movement = new Vector2(neuronMovement.x, neuronMovement.y);
            // A non-zero neuronMovement means a slide is in progress. At rest the sphere only
            // spins slowly in place.
            if (neuronMovement.magnitude > 0)
            {
                // Rounding toward the direction of travel picks the next cell edge. For example,
                // an actual x of 2.3 moving right gives 3 and moving left gives 2, so a fractional
                // position always aims at the cell it is heading into.
                if (neuronMovement.x > 0)
                {
                    neuronActualPos.x = Mathf.Ceil(grid.neuronActualPosition.x);
                }
                else if(neuronMovement.x < 0)
                {
                    neuronActualPos.x = Mathf.Floor(grid.neuronActualPosition.x);
                }

                if (neuronMovement.y > 0)
                {
                    neuronActualPos.y = Mathf.Ceil(grid.neuronActualPosition.y);
                }
                else if(neuronMovement.y < 0)
                {
                    neuronActualPos.y = Mathf.Floor(grid.neuronActualPosition.y);
                }

                // When the sphere sits exactly on neuronPosition, rounding returns the same cell.
                // The target is pushed one step further so the slide can start.
                if (grid.neuronActualPosition == neuronActualPos && neuronPosition == neuronActualPos)
                {
                    neuronActualPos += neuronMovement;
                }

                // The target is clamped to one cell past neuronPosition, so a large frame step can
                // never skip a cell and pass over a blocker, key or deflector.
                if ((neuronActualPos - neuronPosition).magnitude > 1)
                {
                    neuronActualPos = neuronPosition + neuronMovement;
                }

                // Both the shown step and a distance of up to one epsilon count as arrival, so
                // float drift never leaves the sphere stuck just short of a cell. The move only
                // commits once the cell edge falls within this frame's step.
                if ((neuronMovement*Time.deltaTime*speed).magnitude + EPSILON >= (neuronActualPos - grid.neuronActualPosition).magnitude)
                {
                    if(((int)neuronActualPos.x < 0 || (int)neuronActualPos.y < 0 || (int)neuronActualPos.x >= grid.width || (int)neuronActualPos.y >= grid.height)) // out of bounds
                    {
                        neuronMovement = Vector2.zero;
                        movement = Vector2.zero;
                        grid.SetNeutronPosition(neuronPosition);
                        return;
                    }
                    else if(grid.getGridCell(neuronActualPos) != null && !grid.getGridCell(neuronActualPos).IsCrossable(neuronActualPos, neuronMovement)) // Blocker
                    {
                        neuronMovement = Vector2.zero;
                        movement = Vector2.zero;
                        grid.SetNeutronPosition(neuronPosition);
                        return;
                    }


                    // neuronPosition changes only after the bounds and crossability checks pass.
                    // It therefore always names a cell the sphere may stand on.
                    neuronPosition = neuronActualPos;

                    if(grid.getGridCell(neuronPosition) != null)
                    {
                        // Cross may change neuronMovement, for example by deflecting or
                        // teleporting. movement is refreshed afterwards, so the move below follows
                        // the new direction.
                        if(grid.getGridCell(neuronPosition) is ICrossable)
                        {
                            grid.SetNeutronPosition(neuronPosition);
                            grid.getGridCell(neuronPosition).Cross(neuronPosition, neuronMovement);
                            movement = neuronMovement;
                        }
                        // Pickups are skipped in editor mode, so keys stay in place while a level
                        // is tested.
                        if(grid.getGridCell(neuronPosition) is IPickable && !editor)
                        {
                            grid.SetNeutronPosition(neuronPosition);
                            grid.getGridCell(neuronPosition).PickUp(neuronPosition, neuronMovement);
                            movement = neuronMovement;
                        }
                    }
                }

                // The target is recomputed from the possibly changed direction. A wall or the grid
                // edge right after this cell stops the sphere now, with a thud, rather than on the
                // next frame.
                neuronActualPos = new Vector2(grid.neuronActualPosition.x, grid.neuronActualPosition.y);

                if (neuronMovement.x > 0)
                {
                    neuronActualPos.x = Mathf.Ceil(grid.neuronActualPosition.x);
                }
                else if(neuronMovement.x < 0)
                {
                    neuronActualPos.x = Mathf.Floor(grid.neuronActualPosition.x);
                }

                if (neuronMovement.y > 0)
                {
                    neuronActualPos.y = Mathf.Ceil(grid.neuronActualPosition.y);
                }
                else if(neuronMovement.y < 0)
                {
                    neuronActualPos.y = Mathf.Floor(grid.neuronActualPosition.y);
                }

                if ((neuronMovement * Time.deltaTime * speed).magnitude + EPSILON >= (neuronActualPos - grid.neuronActualPosition).magnitude)
                    {
                    Vector2 targetPos = neuronPosition + neuronMovement;
                        if (((int)targetPos.x < 0 || (int)targetPos.y < 0 || (int)targetPos.x >= grid.width || (int)targetPos.y >= grid.height))
                        {
                            neuronMovement = Vector2.zero;
                            movement = Vector2.zero;
                            grid.SetNeutronPosition(neuronPosition);
                            PlaySoundThud();
                            return;
                        }
                        else if (grid.getGridCell(targetPos) != null && !grid.getGridCell(targetPos).IsCrossable(targetPos, neuronMovement))
                        {
                            neuronMovement = Vector2.zero;
                            movement = Vector2.zero;
                            PlaySoundThud();
                            grid.SetNeutronPosition(neuronPosition);
                            return;
                        }
                    }

                    // A move larger than one cell per frame is split, and one unit-sized part is
                    // applied per call. The leftover is dropped at the end of this call.
                    if ((movement * Time.deltaTime * speed).magnitude > 1)
                    {
                        grid.MoveNeutron(movement.normalized / (Time.deltaTime * speed));
                        movement -= movement.normalized / (Time.deltaTime * speed);
                    }
                    else
                    {
                        grid.MoveNeutron(movement);
                        movement = Vector2.zero;
                    }
            }
            else
            {
                //rotate then
                grid.neuronSphere.transform.Rotate(0, 0, Time.deltaTime * slowRotateSpeed * -1);
            }
        }

        IEnumerator ScalePlayerAtEnd()
        {
            float scaleTimer = 0;
            float scaleInterval = 2;

            // The sphere shrinks linearly from scale 1 to 0.1 over 2 seconds. For example, at 1
            // second the scale is 0.55. Then it is hidden and its scale restored for the next
            // level.
            while (scaleTimer < scaleInterval)
            {
                yield return null;
                scaleTimer += Time.deltaTime;

                float progress = scaleTimer/scaleInterval;
                float scale = Mathf.Lerp(1, 0.1f, progress);
                grid.neuronSphere.transform.localScale = Vector3.one * scale;
            }
            ResetPlayerSize();
        }

        void ResetPlayerSize()
        {
            grid.neuronSphere.GetComponent<MeshRenderer>().enabled = false;
            grid.neuronSphere.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// The timer is stopped before the shrink and the completion sequence start. Clearing
        /// doUpdate and disabling the colliders freezes all input and movement.
        /// </summary>
        public void EndGame()
        {
            GameBase.Instance.TogglePauseTimer(true, true);
            scalePlayerAtEnd = StartCoroutine(ScalePlayerAtEnd());
            LevelComplete();
            doUpdate = null;
            gamePaused = true;
            foreach (GameObject clickable in GameObject.FindGameObjectsWithTag("Player"))
            {
                clickable.GetComponent<MeshCollider>().enabled = false;
            }
        }

        IEnumerator DoorOpenCoroutine()
        {
            // The unlock is delayed by one frame before it is applied to the EndPos cell.
            yield return null;
            ((EndPos)grid.grid[(int)grid.endPosition.x, (int)grid.endPosition.y].GetComponent<Cell>()).Unlock();
            PlaySoundUnlock();
        }

        public void CollectedAllKeys()
        {
            StartCoroutine(DoorOpenCoroutine());
        }

        void FixedUpdate()
        {
            if(doUpdate != null) {
                doUpdate();
            }
        }


        /// <summary>
        /// This runs for the lifetime of the level and rotates every RotatingDeflector once per
        /// repeatInterval of accumulated frame time.
        /// </summary>
        IEnumerator Repeat()
        {
            
            while (true)
            {
                while(repeatTimer < repeatInterval)
                {
                    repeatTimer += Time.deltaTime;
                    yield return null;
                }

                bool foundPlayer = false;

                for (int i = 0; i < RotatingDeflector.positions.Count; i++)
                {
                    // Rotation is held back while the sphere is on, heading into, or within one
                    // unit of a rotating deflector. This keeps a cell from turning under the
                    // sphere mid-crossing. The check is retried every 0.1 seconds.
                    if(neuronPosition + neuronMovement == RotatingDeflector.positions[i] || neuronPosition == RotatingDeflector.positions[i] || Vector2.Distance(grid.neuronActualPosition, RotatingDeflector.positions[i]) < 1)
                    {
                        foundPlayer = true;
                        break;
                    }
                }

                if(foundPlayer || gamePaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    for (int i = 0; i < RotatingDeflector.positions.Count; i++)
                    {
                        if (grid.getGridCell(RotatingDeflector.positions[i]) is RotatingDeflector)
                        {
                            r = (RotatingDeflector)(grid.getGridCell(RotatingDeflector.positions[i]));
                            r.Rotate();
                        }
                    }

                    // After the rotation, any deflector that reports NeedToSkip is turned up to
                    // five more times. The whole pass repeats while anything changed. The loop is
                    // capped at 100 passes, so a layout that never settles cannot hang the game.
                    int loop = 0;


                    while (true)
                    {
                        loop++;
                        bool changed = false;

                        for (int i = 0; i < RotatingDeflector.positions.Count; i++)
                        {
                            if (grid.getGridCell(RotatingDeflector.positions[i]) is RotatingDeflector)
                            {
                                r = (RotatingDeflector)(grid.getGridCell(RotatingDeflector.positions[i]));
                                for (int j = 0; r.NeedToSkip() && j < 5; j++)
                                {
                                    r.Rotate();
                                    changed = true;
                                }
                            }


                        }

                        if (changed && loop < 100) continue;
                        break;
                    }

                    if (editor)
                    {
                        GridCheck();
                    }

                    // The timer is reset only after a rotation happens. While the rotation is held
                    // back, the next check comes right after the wait.
                    repeatTimer = 0;
                }
                
            }
        }

        // remove all the cells and background images
        public void RemoveLevel()
        {
            // Stopping all coroutines also ends Repeat and any pending shrink or level-complete
            // sequence, so none of them acts on cells that are being destroyed.
            StopAllCoroutines();

            for (int i = 0; i < grid.width; i++)
            {
                for (int j = 0; j < grid.height; j++)
                {
                    if (grid.grid[i, j] != null)
                    {
                        grid.grid[i, j].GetComponent<Cell>().Destroy();
                    }
                    // Each slot is cleared even when it was empty, so no later lookup finds a
                    // destroyed cell.
                    grid.grid[i, j] = null;

                }
            }

            for (int i = 0; i < grid.backgroundCells.Count; i++)
            {
                Destroy(grid.backgroundCells[i]);
            }

            grid.backgroundCells.Clear();

            if (grid.neuronSphere != null)
            {
                Debug.LogWarning("2");
                grid.neuronSphere.GetComponent<MeshRenderer>().enabled = false;
            }

            GameObject.Find("Plane").GetComponent<MeshRenderer>().enabled = false;

            GameObject[] toDelete = GameObject.FindGameObjectsWithTag("Respawn");

            foreach (GameObject obj in toDelete)
            {
                Destroy(obj);
            }

            doUpdate = null;
        }

        public void GoToMenu()
        {
            started = false;

            if(scalePlayerAtEnd != null)
            {
                StopCoroutine(scalePlayerAtEnd);
                ResetPlayerSize();
            }

            RemoveLevel();
            if (GameBase.Instance.debug)
            {
                GameBase.Instance.debug = false;
                GameBase.Instance.GoToLevelSelect();
            }
            else
            {
                GameBase.Instance.GoToInstructions();
            }
        }

        public void StartGame()
        {
            SoundManager.Instance.CrossFadeMusic("AnaAnaILoop", 2.5f, 0.94f, false);
            SoundManager.Instance.SetSFXReverbLevel(1.0f);
            
            // A pending shrink is cancelled and the sphere size reset before reloading, so a quick
            // restart does not leave the sphere small.
            if(scalePlayerAtEnd != null)
            {
                StopCoroutine(scalePlayerAtEnd);
                ResetPlayerSize();
            }

            // A paused game is unpaused through TogglePause, so GameBase is also told, instead of
            // only clearing the flags.
            if (paused)
            {
                TogglePause();
            }
            GameBase.Instance.ChangeState(GameBase.InternalState.Gameplay);
            LoadLevel();
            levelComplete = false;
            GameBase.Instance.StartTimer(false, 0);
            started = true;
        }
        


        public void LoadLevel()
        {
            moves = 0;

            grid.DefineCells();
            doUpdate = InitialiseGame;

            // In the editor, the clickable overlays are rebuilt for the new grid size. The
            // sphere's touch colliders stay off while editing.
            if (editor)
            {
                GUI.FocusControl("");
                minimumMovesString = grid.minimumMoves.ToString();
                minimumTimeString = grid.minimumTime.ToString();
                RemoveAllClickables();
                GenerateClickables();
                foreach (GameObject clickable in GameObject.FindGameObjectsWithTag("Player"))
                {
                    clickable.GetComponent<MeshCollider>().enabled = false;
                }
            }
            else
            {
                gamePaused = false;
                if (isTouchControlEnabled)
                {
                    foreach (GameObject clickable in GameObject.FindGameObjectsWithTag("Player"))
                    {
                        clickable.GetComponent<MeshCollider>().enabled = true;
                    }
                }
                else
                {
                    foreach (GameObject clickable in GameObject.FindGameObjectsWithTag("Player"))
                    {
                        clickable.GetComponent<MeshCollider>().enabled = false;
                    }
                }
            }
        }

        IEnumerator LevelCompleteCoroutine()
        {
            started = false;
            SoundManager.Instance.PlaySFXDuck(levelCompleteSound, 1f, 1f, 0, false, false);
            yield return new WaitForSeconds(1.0f);
            // levelComplete guards the one-time state change. StartGame clears it again.
            if (!levelComplete)
            {
                if (GameBase.Instance.debug)
                {
                    GoToMenu();
                }
                else
                {
                    GameBase.Instance.ChangeState(GameBase.InternalState.GameOver);
                }
                levelComplete = true;
            }
        }

        public void LevelComplete()
        {
            StartCoroutine(LevelCompleteCoroutine());
        }


        public void TogglePause()
        {
            SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1, 1, 0, false, false);

            // The GameBase pause is given this method as its resume callback, so unpausing from
            // its UI runs this same toggle.
            paused = !paused;

            if(SolriVioUtility.IsSceneTransitionManagerAndGameBaseActive())
            {
                GameBase.Instance.ToggleGamePause(paused, TogglePause);
            }

            if (paused)
            {
                gamePaused = paused;
            }
            else
            {
                gamePaused = paused;
            }
        }

        public void NextLevel()
        {
            started = false;
            currentLevel++;
            // Levels are indexed from zero. Going past the last one wraps to 0 and returns to the
            // menu instead of starting.
            int lastLevelIndex = grid.numberOfLevels-1;
            if (currentLevel > lastLevelIndex)
            {
                currentLevel = 0;
                GoToMenu();
            }
            else
            {
                StartGame();
            }
        }



        //to add the green clickable cells to each cells for the Editor mode
        private void RemoveAllClickables()
        {
            GameObject[] toDelete = GameObject.FindGameObjectsWithTag("Finish");
            foreach (GameObject obj in toDelete)
            {
                Destroy(obj);
            }
        }


        private void GenerateClickables()
        {
            for (int i = 0; i < grid.width; i++)
            {
                for (int j = 0; j < grid.height; j++)
                {
                    GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
                    go.GetComponent<MeshRenderer>().material = new Material(GameBase.Instance.customUnlitColoredAlphaShader);
                    Material m = go.GetComponent<MeshRenderer>().material;
                    go.tag = "Finish";
                    m.color = new Color(0, 0, 0, 0.1f);
                    go.transform.Rotate(new Vector3(0, 0, 0));
                    go.transform.localScale = new Vector2(0.95f, 0.95f);
                    // Each overlay is centred on its cell. For example, on a width of 4, column 0
                    // sits at x = -1.5. z is -2, which puts the overlay in front of the grid.
                    go.transform.position = new Vector3(i - grid.width / 2f + 0.5f, j - grid.height / 2f + 0.5f, -2);
                    // GridCheck reads this grid index to find which cell the overlay covers.
                    go.AddComponent<ClickAble>().position = new Vector2(i, j);
                }
            }
        }



        public string GetGameTitle()
        {
            return MCP.Text("games_title_game01_maintitle01");
        }

        public string GetGameDatabase()
        {
            return "synapse";
        }

        public string GetGameInstruction()
        {
            return MCP.Text("games_title_game01_bodytext01");
        }

        public int GetDifficulty()
        {
            return 0;
        }

        public List<string> GetDifficultyLabels()
        {
            List<string> difficultyLabels = new List<string>();
            difficultyLabels.Add("SYNAPSE");
            return difficultyLabels;
        }

        public int GetLevelNumber()
        {
            return currentLevel;
        }

        public int GetNumberOfLevels()
        {
            return grid.numberOfLevels;
        }

        public int GetNumberOfLevels(int _difficulty)
        {
            return grid.numberOfLevels;
        }

        public void Restart()
        {
            StartGame();
        }

        public int GetScore()
        {
            return -1;
        }


        void OnDestroy()
        {
            if (worldObj != null)
            {
                worldObj.SetActive(true);
            }
        }


        public void CleanUp()
        {

        }
    }
}
