/*
 * Runs a digging round on a 14-column grid. Awake builds 129 rows of tiles with the top row
 * already open, and Start lays a fixed stone layout, sets up clouds, icons and sounds, then calls
 * ResetDig for the first chest schedule. Tiles report clicks through PlayerClickedGrid, which
 * either starts a timed hack on an adjacent tile or a walk along the player's row. Update advances
 * the hack, counts opened tiles against the schedule to spawn chests, then moves the player.
 * Arriving on a chest opens the prize canvas, and ChestDialogClosing opens the end panel after the
 * third chest.
 */
using UnityEngine;
using System.Collections;

public class GroundGrid : MonoBehaviour
{
		private const int TILE_COLS = 14;
		private const int TILE_ROWS = 128;
		/// <summary>
		/// Base walk time per move; UpdatePlayerPos multiplies the chosen time by
		/// playerMoveMultiplier, so a three-column walk takes 1.8 s.
		/// </summary>
		private const float PLAYER_MOVE_TIME = 0.6f;
		private const float PLAYER_MOVE_TIME_FOUND_CHEST = 1.5f;
		private const float PLAYER_FALL_TIME = 0.4f;
		/// <summary>
		/// A hack lasts 0.3 s, but the tile is opened part way through at 0.24 s, so dust and sound
		/// come before the player steps in.
		/// </summary>
		private const float PLAYER_HACK_TIME = 0.3f;
		private const float PLAYER_HACK_DIG_OUT_TILE_TIME = 0.24f;
		private const float PLAYER_Z = -2;
		/// <summary>
		/// Sizes both schedule arrays and the icon array, and ChestDialogClosing ends the round
		/// once this many chests are counted.
		/// </summary>
		private const int CHESTS_TO_BE_FOUND = 3;
		private const float MUSIC_VOLUME_NORMAL = 0.5f;
		private const float MUSIC_VOLUME_DIALOG = 0.08f;
		private const int CLOUDS = 7;

		/// <summary>
		/// Indexed [row, col] with 129 rows; row 0 is the bottom, and the indices equal the tile's
		/// world y and x.
		/// </summary>
		private GroundTile[,] tiles;
		/// <summary>
		/// Awake overwrites these starting values with column 8 and the sky row.
		/// </summary>
		public int playerX = 5;
		public int playerY = 17;
		public int playerTargetX;
		public int playerTargetY;
		/// <summary>
		/// Negative means idle; from 0 it counts seconds of the current walk, as playerHackingTimer
		/// does for a hack.
		/// </summary>
		public float playerMoveTimer;
		/// <summary>
		/// Scales the move time, normally by the number of columns walked.
		/// </summary>
		public int playerMoveMultiplier;
		private GroundTile hackingTile;
		private float playerHackingTimer;
		public Transform player;
		private Animator playerAnimator;
		private ParticleSystem dustParticles;
		/// <summary>
		/// Tiles opened this round, compared against chestsToBeFoundOnDigs.
		/// </summary>
		private int digs; 
		/// <summary>
		/// Dig counts on which a chest appears; in the first round these are the 8th, 14th and 31st
		/// opened tiles.
		/// </summary>
		private int[] chestsToBeFoundOnDigs;
		/// <summary>
		/// Positive entries count as won and earn money through GetPrizeWorth; UpdatePlayerPos
		/// turns every entry into a zero-based prize canvas index.
		/// </summary>
		private int[] chestPrizes; //prizes are indexed by: starti: -1 = touusto 1, -2 = touusto 2, -3 = touusto 3, -4 = touusto 4, -5 = manakat, plusi + 1, toiseksi viimeinen plusi = 3
		/// <summary>
		/// Set by a dig that hits the schedule and kept until the walk into that tile ends;
		/// meanwhile it slows that walk and ducks the music.
		/// </summary>
		private bool foundChest;
		private int foundChestPrizeValue;
		private ArrayList chests;
		/// <summary>
		/// Chest spawned by the latest scheduled dig, whose sprite is swapped when the player
		/// arrives.
		/// </summary>
		private Transform lastFoundChest;
		private int chestsFoundTotal;
		private int totalMoneyWon;
		public PrizeCanvas prizeCanvas;
		public GameEndPanel gameEnd;
		private AudioSource sfxSwing;
		private AudioSource sfxDigout;
		private AudioSource sfxStone;
		private AudioSource sfxRun;
		private AudioSource sfxChestFound;
		private AudioSource music;
		private Transform[] clouds;
		private Transform[] chestIcons;
		/// <summary>
		/// Incremented by every ResetDig, so it counts rounds started.
		/// </summary>
		public int resets;

		/// <summary>
		/// Money per prize value: 1, 2 and 3 give 2, 5 and 10, while zero and every negative value
		/// give nothing.
		/// </summary>
		private int GetPrizeWorth (int prizeindex)
		{
				switch (prizeindex) {
				case 1:
						return 2;
				case 2:
						return 5;
				case 3:
						return 10;
				
				default:
						return 0;
				}
		}

		/// <summary>
		/// Starts a round by clearing counters and icons and choosing the chest schedule and prizes
		/// by how many rounds have begun; the fourth and later rounds all use the last set. Tiles,
		/// stones and the player position carry over unchanged.
		/// </summary>
		public void ResetDig ()
		{
				chestsFoundTotal = 0;
				totalMoneyWon = 0;
				updateChestIcons ();
				digs = 0;
				if (resets == 0) {
						chestsToBeFoundOnDigs = new int[CHESTS_TO_BE_FOUND];
						chestsToBeFoundOnDigs [0] = 8;
						chestsToBeFoundOnDigs [1] = 14;
						chestsToBeFoundOnDigs [2] = 31;

						chestPrizes = new int[CHESTS_TO_BE_FOUND];
						chestPrizes [0] = -1;
						chestPrizes [1] = 1;
						chestPrizes [2] = 2;
				} else if (resets == 1) {
						chestsToBeFoundOnDigs = new int[CHESTS_TO_BE_FOUND];
						chestsToBeFoundOnDigs [0] = 15;
						chestsToBeFoundOnDigs [1] = 23;
						chestsToBeFoundOnDigs [2] = 29;

						chestPrizes = new int[CHESTS_TO_BE_FOUND];
						chestPrizes [0] = -2;
						chestPrizes [1] = -3;
						chestPrizes [2] = -4;
				} else if (resets == 2) {
						chestsToBeFoundOnDigs = new int[CHESTS_TO_BE_FOUND];
						chestsToBeFoundOnDigs [0] = 18;
						chestsToBeFoundOnDigs [1] = 24;
						chestsToBeFoundOnDigs [2] = 32;

						chestPrizes = new int[CHESTS_TO_BE_FOUND];
						chestPrizes [1] = 1;
						chestPrizes [0] = -5;
						chestPrizes [2] = 3;
				} else {
						chestsToBeFoundOnDigs = new int[CHESTS_TO_BE_FOUND];
						chestsToBeFoundOnDigs [0] = 5;
						chestsToBeFoundOnDigs [1] = 13;
						chestsToBeFoundOnDigs [2] = 26;
						
						chestPrizes = new int[CHESTS_TO_BE_FOUND];
						chestPrizes [0] = -2;
						chestPrizes [1] = 2;
						chestPrizes [2] = 3;
				}
		 
				// Must come after the branch choice; Start's first call uses the first set and
				// leaves resets at 1.
				resets++;
		}
	
		void Start ()
		{
				clouds = new Transform[CLOUDS];
				// Set before the ResetDig call at the end of Start so the first round takes the
				// first schedule.
				resets = 0; 
				Transform cloudgroup = GameObject.Find ("clouds").transform;
				float cloudgap = 2;
				Debug.Log ("cloudgap " + cloudgap);
				for (int i = 0; i < CLOUDS; i++) {
						Transform childTransform = cloudgroup.Find ("cloud" + i);
						clouds [i] = childTransform;
						// Clouds sit about 2 units apart from x = -2, jittered by up to 0.7; y is
						// 1 to 4 rows above the top tile row because the integer Random.Range
						// excludes 5, and each cloud is one unit further back in z.
						float rndx = -2 + (i * cloudgap) + Random.Range (-0.7f, 0.7f);
						Vector3 pos = new Vector3 (rndx, TILE_ROWS + Random.Range (1, 5), 10 + i);
						childTransform.position = pos;	
				}		
		
				gameEnd.gameObject.SetActive (false);
		
				chestIcons = new Transform[CHESTS_TO_BE_FOUND];
				Transform chestcontainer = GameObject.Find ("chesticons").transform;
				for (int i = 0; i < CHESTS_TO_BE_FOUND; i++) {
						chestIcons [i] = chestcontainer.Find ("chesticon" + i);
				}

				// Fixed stone layout; stones block both opening and entering a tile. This works in
				// Start because Awake has already created every tile.
				tiles [126, 5].SetHasStone (true);
				DrawStoneLine (124, 6, 10);
				DrawStoneLine (121, 9, 13);
				DrawStoneLine (118, 0, 7);
				DrawStoneLine (114, 4, 13);
				DrawStoneLine (111, 4, 10);
				DrawStoneLine (109, 0, 4);
				DrawStoneLine (109, 6, 13);
				DrawStoneLine (107, 3, 6); 
				DrawStoneLine (105, 5, 13);
				DrawStoneLine (102, 0, 6);
				DrawStoneLine (100, 0, 8);
				DrawStoneLine (100, 10, 13);
				DrawStoneLine (98, 3, 8);

				tiles [96, 5].SetHasStone (true);
				tiles [95, 1].SetHasStone (true);
				tiles [95, 8].SetHasStone (true);
				tiles [93, 7].SetHasStone (true);
				tiles [92, 3].SetHasStone (true);
				DrawStoneLine (91, 0, 6);
		
				DrawStoneLine (88, 6, 13);
		
				DrawStoneLine (87, 7, 13);
		
				DrawStoneLine (86, 9, 13);
		
				DrawStoneLine (83, 0, 7);
		
				DrawStoneLine (82, 0, 5);
		
				DrawStoneLine (80, 8, 10);
		
				DrawStoneLine (78, 8, 9);
		
				DrawStoneLine (77, 9, 10);
		
				tiles [77, 1].SetHasStone (true);
		
				tiles [75, 3].SetHasStone (true);
		
				DrawStoneLine (73, 4, 11);
		
				DrawStoneLine (70, 0, 8);
		
				DrawStoneLine (68, 2, 6);
		
				DrawStoneLine (67, 3, 5);
		
				tiles [66, 4].SetHasStone (true);
		
				tiles [64, 3].SetHasStone (true);
		
				tiles [62, 5].SetHasStone (true);
		
				DrawStoneLine (59, 2, 8);
		
				chests = new ArrayList ();
				foundChest = false;
				// The prize canvas starts hidden; its visibility gates clicks in CanInteract and
				// ducks the music in Update.
				prizeCanvas.gameObject.SetActive (false);
				sfxSwing = DigUtils.CreateAudioSourceStatic (gameObject, "sounds/swing");
				sfxDigout = DigUtils.CreateAudioSourceStatic (gameObject, "sounds/digout1");
				sfxStone = DigUtils.CreateAudioSourceStatic (gameObject, "sounds/stone");
				sfxRun = DigUtils.CreateAudioSourceStatic (gameObject, "sounds/run");
				// Only the running sound loops; UpdatePlayerPos stops it when a walk ends.
				sfxRun.loop = true;
				sfxChestFound = DigUtils.CreateAudioSourceStatic (gameObject, "sounds/chestfound");
				music = transform.Find ("music").GetComponent<AudioSource> ();
				music.volume = MUSIC_VOLUME_NORMAL;

				// Runs after chestIcons is filled because ResetDig refreshes the icons.
				ResetDig ();
		}

		/// <summary>
		/// Marks stones in one row from column startc to endc inclusive; (124, 6, 10) fills five
		/// tiles.
		/// </summary>
		private void DrawStoneLine (int row, int startc, int endc)
		{
				for (int i = startc; i <= endc; i++) {
						tiles [row, i].SetHasStone (true);
				}
		}

		void Awake ()
		{
				// The player starts on column 8 in row 128, the extra sky row opened below.
				playerX = 8;
				playerY = TILE_ROWS;
				playerMoveTimer = -1;
				playerHackingTimer = -1;
				dustParticles = transform.Find ("dustparticles").GetComponent<ParticleSystem> ();

				tiles = new GroundTile[129, TILE_COLS]; //one extra row for sky
				// Each new tile sits 0.0001 closer than the one before, so the 1806 tiles run from
				// z 4 down to about 3.82 with no two sharing a depth.
				float tilez = 4;
				for (int col = 0; col < TILE_COLS; col++) {
						for (int row = 0; row < 129; row++) {
								GameObject cpy = (GameObject)Instantiate (
										Resources.Load ("groundtile"), 
										new Vector3 (col, row, tilez), 
										Quaternion.identity);
								// Instantiate has already run the tile's Awake, so edge1, edge2,
								// hang and stone are found before they are tinted below.
								GroundTile tile = cpy.GetComponent< GroundTile > ();
								tiles [row, col] = tile;
								cpy.transform.SetParent (transform);
								cpy.transform.name = "tile_" + row + "_" + col;
								tile.SetGridParentAndInfo (this, col, row);
								tilez = tilez - 0.0001f; //make sure the tiles get rendered with right Z-ordering
								//draw the "graphics" of the tiles: surface tops and colors
								if (row == 127) {
										// Row 127 gets the surface-top sprite; lower rows get
										// darker tints in bands (below 109, 109–115, 116–122),
										// while rows 123–126 and the sky row keep default colors.
										Sprite graphictop = (Sprite)Resources.Load ("tilegfx/ground1top", typeof(Sprite));
										cpy.GetComponent<SpriteRenderer> ().sprite = graphictop;
								} else if (row < 109) { //draw surface layers
										tile.edge1.GetComponent<SpriteRenderer> ().color = new Color (0.7f, 0.7f, 0.7f);
										tile.edge2.GetComponent<SpriteRenderer> ().color = new Color (0.7f, 0.7f, 0.7f);  
										tile.hang.GetComponent<SpriteRenderer> ().color = new Color (0.7f, 0.7f, 0.7f); 
										tile.stone.GetComponent<SpriteRenderer> ().color = new Color (0.65f, 0.65f, 0.65f); 
										cpy.GetComponent<SpriteRenderer> ().color = new Color (0.57f, 0.57f, 0.57f);
								} else if (row < 116) {
										tile.edge1.GetComponent<SpriteRenderer> ().color = new Color (0.75f, 0.75f, 0.75f);
										tile.edge2.GetComponent<SpriteRenderer> ().color = new Color (0.75f, 0.75f, 0.75f);  
										tile.hang.GetComponent<SpriteRenderer> ().color = new Color (0.75f, 0.75f, 0.75f); 
										tile.stone.GetComponent<SpriteRenderer> ().color = new Color (0.7f, 0.7f, 0.7f); 
										cpy.GetComponent<SpriteRenderer> ().color = new Color (0.68f, 0.68f, 0.68f);
								} else if (row < 123) {
										tile.edge1.GetComponent<SpriteRenderer> ().color = new Color (0.8f, 0.8f, 0.8f);
										tile.edge2.GetComponent<SpriteRenderer> ().color = new Color (0.8f, 0.8f, 0.8f);  
										tile.hang.GetComponent<SpriteRenderer> ().color = new Color (0.8f, 0.8f, 0.8f); 
										tile.stone.GetComponent<SpriteRenderer> ().color = new Color (0.8f, 0.8f, 0.8f); 
										cpy.GetComponent<SpriteRenderer> ().color = new Color (0.8f, 0.8f, 0.8f);
								}

								if (row == TILE_ROWS) {//first row is always digged out
										tile.DigOut ();
								}
						}	
				}

				player = transform.Find ("player");
				playerAnimator = player.GetComponent<Animator> ();
				if (player == null) {
						Debug.LogError ("PLAYER NOT FOUND BY GROUNDGRID!!");
				}

				Transform sky = transform.Find ("sky");
				// The sky sits just under the top row and far behind the tiles; the background
				// centers at x 6.5 and y 64, the middle of the 14 by 128 grid.
				sky.position = new Vector3 (-1, TILE_ROWS - 2 + 0.5f, 20);

				Transform bg = transform.Find ("bg"); 
				bg.position = new Vector3 (6.5f, 64, 25);

				// The move timer is idle here, so this places the player on its tile at once.
				UpdatePlayerPos ();
		}

		/// <summary>
		/// Counts this dig and reports whether its number is in the schedule, storing the matching
		/// prize value for the arrival step. A count matches at most one entry, and counts past the
		/// last entry never match.
		/// </summary>
		private bool shouldFindChestOnDig ()
		{
				digs++;
				for (int i = 0; i < CHESTS_TO_BE_FOUND; i++) {
						if (digs == chestsToBeFoundOnDigs [i]) {
								foundChestPrizeValue = chestPrizes [i];
								Debug.Log ("chest prize " + foundChestPrizeValue);
								return true;
						}
				}
				return false;
		}

		private bool CanInteract ()
		{
				if (playerMoveTimer >= 0) {
						return false;//player moving, uninteractable
				}
				if (playerHackingTimer >= 0) {
						return false;//player is hacking
				}
				if (prizeCanvas.gameObject.activeSelf) {
						return false;//prize dialog is emerging, no interaction with grid
				}
				if (gameEnd.gameObject.activeSelf) {
						return false;//gameend dialog is emerging, no interaction with grid
				}
				return true;
		}

		/// <summary>
		/// Opens the end panel once the round's third chest has been counted, passing the money
		/// total and rounds started; after earlier chests play simply resumes.
		/// </summary>
		public void ChestDialogClosing ()
		{
				if (chestsFoundTotal >= CHESTS_TO_BE_FOUND) {
						gameEnd.SetEndResult (totalMoneyWon, resets);
						gameEnd.gameObject.SetActive (true);
				}
		}

		void Update ()
		{
				// Music ducks from the moment a chest is dug, through the slow walk, until the
				// prize canvas closes.
				bool isDialogActive = prizeCanvas.gameObject.activeSelf || foundChest;
				float targetMusicVol = isDialogActive ? MUSIC_VOLUME_DIALOG : MUSIC_VOLUME_NORMAL;
				float currMusicVol = music.volume;
				// The factor deltaTime*1.5 closes a fixed share of the gap each frame, and the
				// 0.005 threshold ends the easing.
				if (Mathf.Abs (currMusicVol - targetMusicVol) > 0.005) {
						music.volume = Mathf.Lerp (currMusicVol, targetMusicVol, Time.deltaTime * PLAYER_MOVE_TIME_FOUND_CHEST);
				}

				if (playerHackingTimer >= 0) {
						playerHackingTimer += Time.deltaTime;
						// From 0.24 s, a solid stone-free tile is opened once, and diggedOut stops
						// a repeat on later frames of the same hack. The schedule check sits
						// inside this branch, so only opened tiles count toward digs.
						if (playerHackingTimer >= PLAYER_HACK_DIG_OUT_TILE_TIME && !hackingTile.hasStone () && !hackingTile.diggedOut) {
								hackingTile.DigOut ();	
								sfxDigout.Play ();
								foundChest = shouldFindChestOnDig (); 
								if (foundChest) {
										sfxChestFound.Play ();
										// The chest is placed at the tile's grid position, and its
										// sprite changes only when the player arrives.
										GameObject chestclone = (GameObject)Instantiate (
		                        Resources.Load ("chest"), 
		                        new Vector3 (hackingTile.tilex, hackingTile.tiley, 5), 
		                        Quaternion.identity);	
										chestclone.transform.SetParent (transform);
										lastFoundChest = chestclone.transform;
										chests.Add (lastFoundChest);
								}
								dustParticles.transform.position = hackingTile.transform.position;
								dustParticles.Emit (40);
								// Edge overlays are recomputed across the whole grid after each
								// opened tile.
								UpdateTileEdges ();
						} else if (playerHackingTimer >= PLAYER_HACK_DIG_OUT_TILE_TIME && hackingTile.hasStone ()) {						
								// A stone tile never opens; its sound starts only when not already
								// playing, so it is not restarted each frame.
								if (!sfxStone.isPlaying)
										sfxStone.Play ();
						}

						// At 0.3 s the hack ends, and the player walks into the tile only if no
						// stone blocks it. foundChest is still set, so that walk is the slow chest
						// walk.
						if (playerHackingTimer >= PLAYER_HACK_TIME) {
								playerHackingTimer = -1;
								playerAnimator.SetInteger ("hackdir", 0);
								if (!hackingTile.hasStone ()) {
										MovePlayerTo (hackingTile.tiley, hackingTile.tilex);
								}
								hackingTile = null;
						}
				}

				// Runs after the hack step, so a walk started there is advanced in this frame too.
				UpdatePlayerPos ();
				for (int i = 0; i < CLOUDS; i++) { 
						Transform cloudtrans = clouds [i];
						Vector3 cloudpos = cloudtrans.position;
						// Cloud i drifts right at 0.1 + 0.05·i units per second, so cloud 6 moves
						// at 0.4; past x = 17 it wraps to -2.
						cloudpos.x += (0.1f + i * 0.05f) * Time.deltaTime;
						if (cloudpos.x > CLOUDS * 2 + 3) { 
								cloudpos.x = -2;
						}
						cloudtrans.position = cloudpos;
				}
		}

		/// <summary>
		/// Rebuilds overlays for rows 0 to 127, skipping the sky row. edge1 goes on a solid tile
		/// whose left neighbour is open, edge2 on a solid tile whose right neighbour is open, and
		/// hang on a solid tile above an open one.
		/// </summary>
		private void UpdateTileEdges ()
		{
				for (int row = 0; row < TILE_ROWS; row++) {
						GroundTile prevtile = null;
						for (int col = 0; col < TILE_COLS; col++) {
								GroundTile tile = tiles [row, col];
								if (prevtile != null && prevtile.diggedOut && !tile.diggedOut) {
										tile.edge1.gameObject.SetActive (true);
								} else {
										tile.edge1.gameObject.SetActive (false);
								}          
                
								// edge2 belongs to the left tile of the pair, so it is set one
								// column late through prevtile.
								if (prevtile != null && !prevtile.diggedOut && tile.diggedOut) {
										prevtile.edge2.gameObject.SetActive (true);
								} else if (prevtile != null) {
										prevtile.edge2.gameObject.SetActive (false);
								}
                
								if (row > 0 && !tile.diggedOut && tiles [row - 1, col].diggedOut) {
										tile.hang.gameObject.SetActive (true);
								} else {
										tile.hang.gameObject.SetActive (false);
								}
								prevtile = tile;
						}
				}
		}

		private void UpdatePlayerPos ()
		{
				if (playerMoveTimer >= 0) {
						playerMoveTimer += Time.deltaTime;
						// A lower target row means a fall, which uses the short time and cubic
						// easing.
						bool falldown = playerTargetY < playerY;
						// The chest walk time overrides both fall and walk times, and the result
						// is scaled by the multiplier: a three-column walk takes 1.8 s and a
						// one-tile fall 0.4 s.
						float moveTime = foundChest ? PLAYER_MOVE_TIME_FOUND_CHEST : (falldown ? PLAYER_FALL_TIME : PLAYER_MOVE_TIME);
						moveTime *= playerMoveMultiplier;
						if (playerMoveTimer >= moveTime) {
								// playerX and playerY change only on arrival, so the interpolation
								// below always starts from the start tile.
								playerX = playerTargetX;
								playerY = playerTargetY;
								player.transform.position = new Vector3 (playerX, playerY, PLAYER_Z);
								playerMoveTimer = -1;
								playerAnimator.SetInteger ("runningdir", 0);
								sfxRun.Stop ();

								if (foundChest) {
										// Swaps the spawned chest to the second sprite of the
										// chest sheet.
										Sprite[] foundchests = Resources.LoadAll<Sprite> ("tilegfx/chest");                
										lastFoundChest.GetComponent<SpriteRenderer> ().sprite = foundchests [1];
										lastFoundChest = null;
										foundChest = false;		
										prizeCanvas.gameObject.SetActive (true);
										// Positive values are wins, and both signs map to a
										// zero-based canvas index: 2 gives won with index 1, and
										// -3 gives not won with index 2.
										bool won = (foundChestPrizeValue > 0);
										int prizeIndex = 0;
										if (won) {
												prizeIndex = foundChestPrizeValue - 1;
										} else {
												prizeIndex = -foundChestPrizeValue - 1;
										}
										prizeCanvas.SetWon (won, prizeIndex);
										// The chest is counted on arrival, not at the dig, so
										// icons and money update as the canvas opens.
										chestsFoundTotal++;
										updateChestIcons ();
										totalMoneyWon += GetPrizeWorth (foundChestPrizeValue);
								}
						} else {
								float prog = playerMoveTimer / moveTime;
								if (falldown) {
										// Falls accelerate: at half the time only 1/8 of the drop
										// is covered.
										prog = Mathf.Pow (prog, 3);
								} else {
										// Walks ease in and out: 12.5% along at a quarter of the
										// time and 87.5% at three quarters.
										prog = EaseInEaseOut (prog, 2);
								}
								float computedx = playerX + (playerTargetX - playerX) * prog;
								float computedy = playerY + (playerTargetY - playerY) * prog;
								player.transform.position = new Vector3 (computedx, computedy, PLAYER_Z);
						}
				} else {
						player.transform.position = new Vector3 (playerX, playerY, PLAYER_Z);
				}
		}

		/// <summary>
		/// Ease curve on 0..1 where the first half rises as 0.5·(2t)^rate and the second half
		/// mirrors it. For even rates symmetry flips the sign so the curve still ends at 1; rate 2
		/// gives 1 − 0.5·(2t−2)^2 there.
		/// </summary>
		public static float EaseInEaseOut (float val, int rate)
		{
				int symmetry = 1; 
				if (rate % 2 == 0) {
						symmetry = -1;
				}
				val *= 2;
				if (val < 1) {
						val = 0.5f * Mathf.Pow (val, rate);
				} else {
						val = symmetry * 0.5f * (Mathf.Pow (val - 2, rate) + symmetry * 2);
				}  
				return val;
		}

		public void MovePlayerTo (int y, int x)
		{
				// Multiplier 1 leaves the move time unscaled, as for a one-tile step after a hack.
				MovePlayerTo (y, x, 1);
		}

		/// <summary>
		/// y is the row and comes first, matching the tiles[row, col] order; callers pass the
		/// column distance as the multiplier.
		/// </summary>
		public void MovePlayerTo (int y, int x, int multiplier)
		{
				playerMoveTimer = 0;
				playerTargetX = x;
				playerTargetY = y;
				playerMoveMultiplier = multiplier;
				// Called at once, so the timer takes this frame's deltaTime; the checks below
				// still compare against the unchanged start tile.
				UpdatePlayerPos (); 
				// runningdir is -1 for left, 1 for right and 2 for straight down, and the run
				// sound plays only on sideways walks.
				if (playerTargetX < playerX) {
						playerAnimator.SetInteger ("runningdir", -1);
						sfxRun.Play ();
				} else if (playerTargetX > playerX) {
						playerAnimator.SetInteger ("runningdir", 1);
						sfxRun.Play ();
				} else if (playerTargetY < playerY) {
						playerAnimator.SetInteger ("runningdir", 2);
				}
		}

		private void HackTile (GroundTile tile, int dir)
		{
				if (hackingTile != null) {
						return;//already hacking, can't start another hack
				}
				// Clears the chest flag so only a dig during this hack can set it.
				foundChest = false;
				// A random pitch from 0.8 to 1.2 keeps repeated swings from sounding identical.
				sfxSwing.pitch = Random.Range (0.8f, 1.2f);
				sfxSwing.Play ();
				hackingTile = tile;
				playerHackingTimer = 0;
				// hackdir is -1 for left, 1 for right and 2 for down, and Update resets it to 0
				// when the hack ends.
				playerAnimator.SetInteger ("hackdir", dir);  
		}

		private void updateChestIcons ()
		{
				for (int i = 0; i < CHESTS_TO_BE_FOUND; i++) {
						// Icon i shows while fewer than i+1 chests are found, so icons hide from
						// index 0 up; after one chest, icon 0 is hidden.
						chestIcons [i].gameObject.SetActive (i >= chestsFoundTotal);
				}        
		}

		public void PlayerClickedGrid (GroundTile tile)
		{                               
				if (!CanInteract ()) {
						return;
				}      
		
				int col = tile.tilex;
				int row = tile.tiley;
				if (playerY == row) { //player tries to dig a tile on the side, or fall directly there
						// Side hacks need the player directly beside a still-solid tile; a left
						// hack needs the column above 1, and a right hack needs it below 12.
						if (col > 1 && playerX - 1 == col) { //player currently in the tile left to the selected tile 
								if (!tile.diggedOut) {
										HackTile (tile, -1);
										return;
								}
						}//end if in tile left

						if (col < TILE_COLS - 2 && playerX + 1 == col) { //player currently in the tile right to the selected tile 
								if (!tile.diggedOut) {
										HackTile (tile, 1);
										return;
								}
						}//end if in tile right
              
					
				} else if (playerX == col && playerY - 1 == row) {// player tries to start digging a tile below him	
						// A tile below is hacked without a dug check; Update opens it only if it
						// is solid and stone-free, and moves down only if there is no stone.
						HackTile (tile, 2);
						return;
				}

				// Any other click becomes a walk along the player's row; only the clicked column
				// is used.
				if (col < playerX) {//moving left until a tile is digged out
						if (col > 1) {
								if (tiles [playerY, col].diggedOut) {//if tile on the row is already digged out > simply move there
										// The multiplier is the column distance, so walking from
										// column 8 to 5 takes 3 × 0.6 s.
										MovePlayerTo (playerY, col, playerX - col);//third value is the multiplier for run time
								} else { //find next digged out tile on the left
										// Scans from the click back toward the player to the first
										// open tile, the farthest reachable stop; if that is the
										// player's own column, no walk starts.
										while (true) {
												if (tiles [playerY, col].diggedOut) {
														break;
												} else {
														col += 1;
												}
										}
										if (col != playerX) {
												MovePlayerTo (playerY, col, playerX - col);
										}
								}
						}
				} else if (col > playerX) {//moving right until a tile is digged out
						// Mirror of the left case; targets right of column 11 are ignored.
						if (col < TILE_COLS - 2) {
								if (tiles [playerY, col].diggedOut) {
										MovePlayerTo (playerY, col, col - playerX);
								} else {
										while (true) {
												if (tiles [playerY, col].diggedOut) {
														break;
												} else {
														col -= 1;
												}
										}
										if (col != playerX) {
												MovePlayerTo (playerY, col, col - playerX);
										}
								}
						}
				}
		}
}
