/*
 * Runs a hexagonal board of radius N in cube coordinates. Background tiles live in matrix and
 * placed tiles in matrixFill, and both are read and written through Utilities with N. A dragged
 * block is mapped to its center hex, checked against the bounds and the occupied cells, and
 * previewed by recoloring background tiles; when placed, its tiles move into matrixFill. Each
 * placed hex is then flood-filled for connected tiles with the same dot. A root with at least two
 * such tiles is animated together with them, scored and upgraded, and the last callback of that
 * animation resumes the walk so merges can chain. After the last hex, game over is checked and
 * GameController starts the next block.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;


public class Board : MonoBehaviour
{	
	/// <summary>
	/// Set in InitMain to the most recently initialised board so other code can reach it without a
	/// reference.
	/// </summary>
	public static Board instance;

	protected GameObject tilePrefab;
	public GameObject jointPrefab;
	public GameObject effectPrefab;
	public Layout hexLayout;

	/// <summary>
	/// Background tile per board cell, filled once by InitBoard; only its colours and sprites
	/// change afterwards.
	/// </summary>
	public GameObject[,] matrix;
	/// <summary>
	/// Placed tile per board cell, or null when the cell is empty; merges and Reset clear entries
	/// as tiles leave.
	/// </summary>
	public GameObject[,] matrixFill;

	protected Sprite spriteTileBgr;


	/// <summary>
	/// The six cube-coordinate steps to adjacent hexes; each sums to zero so q + r + s stays 0.
	/// </summary>
	protected Hex[] neighboursDelta;
	protected Hex[] neighboursDeltaEffect;

	public bool canRandomTwo;

	protected AudioSource audioSource;

	/// <summary>
	/// Channel values are divided by 255 because Color takes floats in the 0 to 1 range.
	/// </summary>
	public Color tileBgrColorNight = new Color(71f/255, 71f/255, 71f/255);
	public Color tileBgrColorDay = new Color(155f/255, 163f/255, 176f/255);

	protected Color currentTileBgrColor;

	#region MEMBER
	
	/// <summary>
	/// Board radius: every cell satisfies |q|, |r|, |s| &lt;= N, which gives 3N(N+1)+1 = 37 cells
	/// for N = 3 inside (2N+1) x (2N+1) = 7 x 7 arrays.
	/// </summary>
	int N = 3;
	float size = 0.4f;


	/// <summary>
	/// Per-placement state, reset by CheckCanGroup and shared by CheckCurrentHex, Join and the
	/// animation callbacks.
	/// </summary>
	protected bool hasJoin;
	protected bool haveM;
	protected Sequence longestSeq;
	protected int currentI;
	protected List<Hex> currentListPoints;

	protected ArrayList highlightedTiles = new ArrayList ();
	/// <summary>
	/// Size of the per-direction array built in CheckCanGroupAtRoot; it matches the six entries of
	/// neighboursDelta.
	/// </summary>
	protected int nListNeighbours = 6;

	/// <summary>
	/// Index into the merge sound list, cycling 0, 1, 2 across merges and restarting at 0 for each
	/// placement.
	/// </summary>
	int iSoundMerge = 0;

	#endregion

	void Start()
	{
		// Registers this board as the instance and subscribes to day/night notifications before
		// the neighbour table and prefab are loaded.
		InitMain ();

		nListNeighbours = 6;
		neighboursDelta = new Hex[6] {
			new Hex(-1, 1, 0),
			new Hex(0, 1, -1),
			new Hex(1, 0, -1),
			new Hex(1, -1, 0),
			new Hex(0, -1, 1),
			new Hex(-1, 0, 1)
		};

		// Shares the same array, so the clear effect reaches exactly the six adjacent hexes.
		neighboursDeltaEffect = neighboursDelta;

		tilePrefab = Resources.Load<GameObject> ("Prefabs/Game Objects/TileHex");
		// The prefab's own sprite is kept so ClearHighlightedTiles can restore the plain
		// background look.
		spriteTileBgr = tilePrefab.GetComponent<SpriteRenderer>().sprite;
	}

	protected void InitMain()
	{
		instance = this;

		audioSource = GetComponent<AudioSource> ();

		currentTileBgrColor = GetTileBgrColor();

		// Paired with RemoveObserver in OnDestroy; the notification name matches
		// UpdateDayNightMode.
		NotificationCenter.DefaultCenter.AddObserver(this, "UpdateDayNightMode");
	}

	protected virtual GameObject GetGameObjectOfMatrix(GameObject[,] mtx, Hex h) {
		return Utilities.GetHexMatrixValue (mtx, N, h);
	}

	protected virtual void SetGameObjectOfMatrix(GameObject[,] mtx, Hex h, GameObject value) {
		Utilities.SetHexMatrixValue (mtx, N, h, value);
	}

	public virtual void InitBoard (TileData[,] mtx)
	{
		matrix = new GameObject[2 * N + 1, 2 * N + 1];
		matrixFill = new GameObject[2 * N + 1, 2 * N + 1];
		// Pointy-top layout with hex size 0.4 centered on the board origin; HexToPixel and
		// PixelToHex both depend on it.
		hexLayout = new Layout(Layout.pointy, new Vector3(size, size), new Vector3(0, 0));

		for(int q = -N;q <= N;q++)
		{
			// Bounding r by both -N and -q-N (and N and -q+N) keeps s = -q-r within [-N, N]. For
			// example, q = 3 gives r from -3 to 0.
			int r1 = Mathf.Max(-N, -q-N);
			int r2 = Mathf.Min(N, -q+N);
			for(int r = r1;r <= r2;r++)
			{
				int s = -q-r;
				Hex h = new Hex (q, r, s);
				Vector3 position = Layout.HexToPixel(hexLayout, h);
				GameObject tile = Instantiate (tilePrefab);  
				tile.transform.SetParent(transform);
				tile.transform.localPosition = position;
				tile.name = "Tile Bgr " + h.q + "\t" + h.r + "\t" + h.s;
				SpriteRenderer tileSpriteRenderer = tile.GetComponent<SpriteRenderer> ();
				tileSpriteRenderer.color = currentTileBgrColor;
				tileSpriteRenderer.sortingLayerName = "Board";

				SetGameObjectOfMatrix (matrix, h, tile);

				// Saved data is optional; each non-null entry recreates a filled tile with that
				// dot, placed the same way a dropped block tile is.
				if (mtx != null) {
					TileData tileData = Utilities.GetHexMatrixValue (mtx, N, h);

					if (tileData != null) {
						GameObject tileFill = Instantiate (tilePrefab);  
						tileFill.GetComponent<Tile> ().UpdateTileUI (tileData.dot, false);
						SetTileSelected (tileFill, h);

					}
				}
			}

		}
	}

	/// <summary>
	/// Converts the block's center tile from world space into board-local space, then into a
	/// fractional hex, and rounds it to the nearest cell.
	/// </summary>
	public Hex GetCenterHexOfBlock(GameObject block) {
		Vector3 transformPosition = block.GetComponent <Block> ().GetCenterTilePosition ();
		Vector3 translatePosition = transform.InverseTransformPoint(transformPosition);
		FractionalHex fHex = Layout.PixelToHex (hexLayout, translatePosition);
		Hex hexCenter = FractionalHex.HexRound (fHex);
		return hexCenter;
	}

	public virtual bool CheckBlockCanFillInBoard(GameObject block)
	{
		if (block == null) {
			return false;
		}

		Hex hexCenter = GetCenterHexOfBlock (block);

		return this.CheckBlockCanFillInBoardWithIndex (block, hexCenter);
	}

	/// <summary>
	/// A block fits only if every offset added to the center stays inside the cube bounds and lands
	/// on an empty matrixFill cell. With N = 3, (3,-3,0) passes but (2,2,-4) fails on s.
	/// </summary>
	public virtual bool CheckBlockCanFillInBoardWithIndex(GameObject block, Hex hexCenter)
	{
		if (block == null) {
			return false;
		}

		Block blockObj = block.GetComponent<Block> ();

		foreach (Hex blockPoint in blockObj.hexPoints) {
			Hex calculatePoint = Hex.Add (hexCenter, blockPoint);

			if (calculatePoint.q < -N || calculatePoint.q > N || calculatePoint.r < -N || calculatePoint.r > N || calculatePoint.s < -N || calculatePoint.s > N) {
				return false;
			}

			GameObject currentObj = Utilities.GetHexMatrixValue (matrixFill, N, calculatePoint);
			if (currentObj) {
				return false;
			}
		}

		return true;		
	}

	public virtual void HighlightForSelectedBlock(GameObject block)
	{
		Hex hexCenter = GetCenterHexOfBlock (block);

		Block blockObj = block.GetComponent <Block> ();
		Color highlightedColor = Color.white;
		foreach (Hex blockPoint in blockObj.hexPoints) {
			Hex calculatePoint = Hex.Add (hexCenter, blockPoint);

			// Reads from matrix rather than matrixFill, so off-board points are skipped and
			// occupied cells would still be tinted.
			GameObject currentTile = Utilities.GetHexMatrixValue (matrix, N, calculatePoint);
			if (currentTile) {
				SpriteRenderer tileSpriteRenderer = currentTile.GetComponent<SpriteRenderer> ();

				GameObject tileInBlock =  Utilities.GetHexMatrixValue (blockObj.matrix, blockObj.N, blockPoint);
				SpriteRenderer blockTileSpriteRenderer = tileInBlock.GetComponent<SpriteRenderer> ();

				// Each cell previews the block tile's sprite in a lighter tint; the cell is
				// recorded so the change can be undone.
				tileSpriteRenderer.color = Utilities.getLighterColor(blockTileSpriteRenderer.color);
				tileSpriteRenderer.sprite = blockTileSpriteRenderer.sprite;

				highlightedTiles.Add (currentTile);
			}
		}
	} 

	public void ClearHighlightedTiles()
	{
		// Restores every recorded cell to the stored background sprite and the current day/night
		// colour, then forgets them.
		foreach (GameObject tile in highlightedTiles) {
			SpriteRenderer tileSpriteRenderer = tile.GetComponent<SpriteRenderer> ();
			tileSpriteRenderer.sprite = spriteTileBgr;
			tileSpriteRenderer.color = currentTileBgrColor;
		}
		highlightedTiles.Clear ();
	}

	public virtual bool CheckBlockIsValid(GameObject block, bool highlight)
	{
		bool validAll = CheckBlockCanFillInBoard (block);
		if (highlight) {
			// Clearing happens before the validity test, so a stale preview from the previous
			// position disappears even when the new position does not fit.
			ClearHighlightedTiles ();
			if (validAll) {
				HighlightForSelectedBlock (block);
			} 
		} 

		return validAll;

	}

	public virtual void PlaceSelectedBlockInPosition(GameObject block)
	{
		ClearHighlightedTiles ();

		Block blockObj = block.GetComponent <Block> ();
		Hex hexCenter = GetCenterHexOfBlock (block);

		// Shadows the board's N with the block's own radius, which is what its matrix lookups
		// need.
		int N = blockObj.N;

		List<Hex> listPoints = new List<Hex> ();

		foreach (Hex blockPoint in blockObj.hexPoints) {
			
			Hex calculatePoint = Hex.Add (hexCenter, blockPoint);
			listPoints.Add (calculatePoint);
			GameObject current = Utilities.GetHexMatrixValue(blockObj.matrix, N, blockPoint);
			if (current) {
				// SetTileSelected reparents each tile to the board, so the Destroy(block) below
				// does not take these tiles with it.
				SetTileSelected (current, calculatePoint);
			}		

		}

		// The merge walk starts here, after all the block's tiles are registered in matrixFill, so
		// groups can span several of them.
		CheckCanGroup (listPoints);

		Destroy (block);
		
	}

	protected void CheckCanGroup(List<Hex> listPoints) {
		hasJoin = false;
		haveM = false;
		longestSeq = null;
		currentI = 0;
		iSoundMerge = 0;

		// With two or more points, the list is reversed when the first tile's dot is higher. For
		// dots 3 then 2, the tile with 2 is checked first.
		if (listPoints.Count > 1) {
			Hex h1 = listPoints [0];
			Hex h2 = listPoints [1];
			Tile tile1 = GetGameObjectOfMatrix(matrixFill, h1).GetComponent<Tile> ();
			Tile tile2 = GetGameObjectOfMatrix(matrixFill, h2).GetComponent<Tile>();
			if (tile1.dot > tile2.dot) {
				listPoints.Reverse ();
			}
		}

		currentListPoints = listPoints;

		CheckCurrentHex ();
	}

	/// <summary>
	/// Walks currentListPoints one at a time. A point that merges does not advance currentI: the
	/// chain continues from FinishJoinEffectAtHex after the animation, re-checking the same hex so
	/// an upgraded tile can merge again. Once past the end, game over is checked and the next block
	/// is started.
	/// </summary>
	private void CheckCurrentHex()
	{
		// Reaching here means every placed hex was checked. The next block starts at once after a
		// merge, because the animations have already played, and after 0.3 s otherwise.
		if (currentI > currentListPoints.Count - 1) {
			bool gameOver = CheckGameOver ();
			if (gameOver) {
				GameController.instance.GameOver ();
			}

			if (hasJoin) {
				GameController.instance.StartNewBlock ();
			}
			else {
				GameController.instance.Invoke ("StartNewBlock", 0.3f);
			}

			return;
		}

		Hex p = currentListPoints [currentI];
		List<Hex>[] listNeighbour = CheckCanGroupAtRoot (p);
		if (listNeighbour != null) {
			Sequence seq = Join (p, listNeighbour);
			// Keeps whichever merge animation runs longest, measured with loops included.
			if (longestSeq == null || seq.Duration (true) > longestSeq.Duration (true)) {
				longestSeq = seq;
			}
		} else {
			currentI++;
			CheckCurrentHex ();
		}


	}

	public virtual void SetTileSelected(GameObject tile, Hex hex) {
		Tile tileObj = tile.GetComponent<Tile> ();

		SetGameObjectOfMatrix (matrixFill, hex, tile);
		tileObj.myHex = hex;

		tile.transform.parent = transform;
		SpriteRenderer tileSpriteRenderer = tile.GetComponent<SpriteRenderer> ();
		// The BoardFill layer draws above the Board background, and the dot sprite sits one order
		// above its tile.
		tileSpriteRenderer.sortingLayerName = "BoardFill";
		tileSpriteRenderer.sortingOrder = 0;

		if (tileObj.spDot) {
			tileObj.spDot.sortingLayerName = tileSpriteRenderer.sortingLayerName;
			tileObj.spDot.sortingOrder = 1;
		}

		tile.name = "Tile Fill " + hex.q + " - " + hex.r + " - " + hex.s;

		GameObject calculateTile = GetGameObjectOfMatrix(matrix, hex);

		// Snaps the tile onto the background tile of the same hex instead of computing a position
		// from the layout.
		tile.transform.position = calculateTile.transform.position;
	}

	/// <summary>
	/// Returns the same-dot tiles reachable from h in each of the six directions, or null when
	/// fewer than two exist. The root is marked -2 so the search does not count it, and it is
	/// restored afterwards.
	/// </summary>
	private List<Hex>[] CheckCanGroupAtRoot(Hex h)
	{
		bool hasM = false;
		GameObject tileObj = GetGameObjectOfMatrix(matrixFill, h);

		if (tileObj == null) {
			return null;
		}


		Tile tile = tileObj.GetComponent<Tile> ();
		tile.dotTemp = -2;


		List<Hex>[] listNeighbours = new List<Hex>[nListNeighbours];
		int sumCount = 0;
		for (int i = 0; i < neighboursDelta.Length; i++) {
			Hex neighbour = Hex.Add (h, neighboursDelta [i]);
			listNeighbours [i] = CheckCanGroupNotRoot (neighbour, tile.dot);
			sumCount += listNeighbours [i].Count;
		}

		// A merge needs the root plus at least two matching tiles. Otherwise the tiles that were
		// found get their dotTemp restored so later searches can see them. On success they stay
		// marked and are removed by Join.
		if (sumCount >= 2) {
			hasM = true;
		} else {
			for (int i = 0; i < listNeighbours.Length; i++) {
				foreach (Hex hex in listNeighbours[i]) {
					GameObject neighbourObj = GetGameObjectOfMatrix(matrixFill, hex);
					Tile neighbourTile = neighbourObj.GetComponent<Tile> ();
					neighbourTile.dotTemp = neighbourTile.dot;
				}
			}
		}

		tile.dotTemp = tile.dot;

		if (hasM) {
			return listNeighbours;
		}


		return null;
	}

	/// <summary>
	/// Depth-first flood fill: each matching tile is set to -1 before its neighbours are visited,
	/// so no tile is collected twice. A tile reachable from two directions therefore appears only
	/// in the list of the earlier direction.
	/// </summary>
	private List<Hex> CheckCanGroupNotRoot(Hex h, int dot)
	{
		List<Hex> neighbours = new List<Hex> ();

		GameObject tileObj = GetGameObjectOfMatrix(matrixFill, h);

		if (tileObj == null) {
			return neighbours;
		}

		Tile tile = tileObj.GetComponent<Tile> ();

		if (tile.dotTemp != dot) {
			return neighbours;
		}

		tile.dotTemp = -1;
		neighbours.Add (h);

		for (int i = 0; i < neighboursDelta.Length; i++) {
			Hex neighbour = Hex.Add (h, neighboursDelta [i]);
			neighbours.AddRange (CheckCanGroupNotRoot (neighbour, dot));
		}

		return neighbours;
	}

	private Sequence Join(Hex hRoot, List<Hex>[] listNeighbour)
	{
		
		hasJoin = true;
		// Every move tween uses an InQuad ease.
		TweenParams tweenParams = new TweenParams ().SetEase (Ease.InQuad);

		float durationMove = 0.2f;

		Sequence seqAll = null;
		bool callbackHRoot = false;

		// numMergeMax finds the longest direction list; the callbacks for the whole merge hang off
		// that list's animation.
		int numMergeMax = 0;
		int numMerge = 0;
		for(int i = 0; i < listNeighbour.Length; i++)
		{
			List<Hex> neighbours = listNeighbour [i];
			numMerge += neighbours.Count;
			if (neighbours.Count > numMergeMax) {
				numMergeMax = neighbours.Count;
			}
		}		

		GameObject tileRootObj = GetGameObjectOfMatrix (matrixFill, hRoot);
		Tile tileRoot = tileRootObj.GetComponent<Tile> ();

		// Points are fixed before any upgrade. Root dot 2 with two matches gives (2+1)*2 = 6.
		int points = (numMerge + 1) * tileRoot.dot;
		foreach (List<Hex> neighbours in listNeighbour) {
			if (neighbours.Count == 0) {
				continue;
			}
			// Index 0 becomes the root, so each tile travels through every earlier entry of the
			// list down to the root.
			neighbours.Insert(0, hRoot);
			// Walking from the end means the first tile handled in each list is the one with the
			// most move steps.
			for (int i = neighbours.Count - 1; i >= 0; i--) {
				if (i == 0) {
					continue;
				}
				Sequence seqMoveGem = DOTween.Sequence();
				Hex fromHex = neighbours[i]; 
				GameObject tile = GetGameObjectOfMatrix (matrixFill, fromHex);
				Tile tileObj = tile.GetComponent<Tile>();
				haveM = tileObj.CheckIsM ();
				Sequence seqMoveJoinPiece = DOTween.Sequence ();

				GameObject joint = Instantiate(jointPrefab);
				joint.gameObject.SetActive (false);
				joint.transform.SetParent (transform);
				joint.transform.position = tile.transform.position;
				joint.GetComponent<SpriteRenderer> ().color = tileObj.GetCurrentColor();

				Hex lastHex = fromHex;

				seqMoveJoinPiece.AppendCallback (delegate {
					ShowGameObject(joint);
				});
					
				for (int j = i - 1; j >= 0; j--) {
					Hex toHex = neighbours[j];
					GameObject toTile = GetGameObjectOfMatrix(matrixFill, toHex);

					// Tiles passed through on the way, but not the root, hide their content while
					// the moving tile crosses them.
					if (j > 0) {
						//Hide inside content
						Tile tempTileObj = toTile.GetComponent<Tile>();
						tempTileObj.HideContentInside();
					}

					seqMoveGem.Append(tile.transform.DOMove(toTile.transform.position, durationMove).SetAs(tweenParams));
					seqMoveJoinPiece.AppendInterval (0.05f);
					seqMoveJoinPiece.Append(joint.transform.DORotate(GetJointRotation(lastHex, toHex), 0.005f).SetAs(tweenParams));
					seqMoveJoinPiece.Append(joint.transform.DOMove(toTile.transform.position, durationMove).SetAs(tweenParams));
					lastHex = toHex;
				}

				// The cell is emptied right away, before the animation ends, so later lookups
				// during the same merge already see it as free.
				SetGameObjectOfMatrix (matrixFill, fromHex, null);

				seqMoveJoinPiece.AppendCallback (delegate {
					DestroyGameObject(joint);
				});				
				seqMoveGem.AppendCallback (delegate {				
					DestroyGameObject(tile);
				});	
			
				// Fires once, for the first tile of a longest list, which has the longest path.
				// Its animation therefore ends last: it shows points, upgrades the root,
				// optionally runs the clear effect, then resumes CheckCurrentHex.
				if (!callbackHRoot && neighbours.Count == numMergeMax + 1) {
					seqMoveGem.AppendCallback (delegate {
						ShowPoints (neighbours [0], points);
					});	
						
					seqMoveGem.AppendCallback (delegate {
						UpgradeTileAtHex (neighbours [0]);
					});	

					// Checked when the sequence is built, against what the root's tile will be after
					// its upgrade, so a merge that makes M clears it and its neighbours.
					if (tileRoot.CheckIsMAfterUpgrade ()) {
						seqMoveGem.AppendInterval (0.4f);					
						seqMoveGem.AppendCallback (delegate {
							RunMEffectAtHexIfAny (neighbours [0]);
						});	
					}

					seqMoveGem.AppendInterval (0.4f);
					seqMoveGem.AppendCallback (delegate {
						FinishJoinEffectAtHex (neighbours [0]);
					});	

					seqAll = seqMoveGem;

					callbackHRoot = true;
				}


				seqMoveGem.Play ();
				seqMoveJoinPiece.Play ();
			}
		}

		// The merge sound is chosen by iSoundMerge and skipped when sound is off; the index
		// advances either way.
		if (!GameData.GetSharedGameData().isSoundOff) {
			audioSource.PlayOneShot (GlobalServices.instance.listSoundMerge[this.iSoundMerge]);
		}

		iSoundMerge++;
		if (iSoundMerge > 2) {
			iSoundMerge = 0;
		}

		return seqAll;
			
		
	}

	/// <summary>
	/// Re-checks the root at run time, after its upgrade. If the check passes, it scores the root's
	/// dot plus 1 plus the dots of every adjacent tile. For example, root 5 with neighbours 2 and 3
	/// scores 6 + 5 = 11.
	/// </summary>
	void RunMEffectAtHexIfAny(Hex h) {

		GameObject tileRootObj = GetGameObjectOfMatrix (matrixFill, h);
		Tile tileRoot = tileRootObj.GetComponent<Tile> ();
		if (!tileRoot.CheckIsM ()) {
			return;
		}

		if (!GameData.GetSharedGameData().isSoundOff) {
			audioSource.PlayOneShot (GlobalServices.instance.soundMergeM);
		}

		int points = 0;
		points += tileRoot.dot + 1;
		for (int i = 0; i < neighboursDeltaEffect.Length; i++) {
			Hex neighbour = Hex.Add (h, neighboursDeltaEffect [i]);
			GameObject tileNeighbor = GetGameObjectOfMatrix(matrixFill, neighbour);
			if (tileNeighbor != null) {
				points += tileNeighbor.GetComponent <Tile> ().dot;
				// Neighbours spin endlessly while shrinking to zero over HexEffect.time, then are
				// destroyed; their cells are emptied immediately.
				tileNeighbor.transform.DORotate (new Vector3 (0, 0, 360), 1.5f, RotateMode.WorldAxisAdd).SetEase (Ease.Linear).SetLoops (-1);
				Sequence seqRotateScaleRemove = DOTween.Sequence ();
				seqRotateScaleRemove.Append (tileNeighbor.transform.DOScale (Vector3.zero, HexEffect.time));
				seqRotateScaleRemove.AppendCallback (delegate {
					DestroyGameObject (tileNeighbor);
				});

				SetGameObjectOfMatrix(matrixFill, neighbour, null);
			}

		}

		ShowPoints (h, points);

		GameObject effect = Instantiate(effectPrefab);
		effect.transform.SetParent (transform);
		effect.transform.position = tileRootObj.transform.position;
		effect.GetComponent<HexEffect> ().RunEffect (tileRootObj);

		// The root cell is freed and the root object is passed to the effect. The later
		// CheckCurrentHex then finds this hex empty and moves on.
		SetGameObjectOfMatrix(matrixFill, h, null);
	
	}

	void ShowPoints(Hex h, int points) {
		GameObject tile = GetGameObjectOfMatrix(matrixFill, h);
		Text textPoints = GameController.instance.GetPointsText (points);

		// The text's parent is moved onto the tile, rises 0.4 units over 0.5 s, fades over 0.8 s
		// and is then destroyed.
		textPoints.gameObject.transform.parent.position = tile.transform.position;
		Sequence seqTextPoints = DOTween.Sequence ();
		seqTextPoints.Append (textPoints.transform.parent.DOMove(textPoints.transform.position + new Vector3(0, 0.4f, 0), 0.5f));
		seqTextPoints.Append (textPoints.DOFade(0, 0.8f));
		seqTextPoints.AppendCallback (delegate {
			DestroyGameObject(textPoints.transform.parent.gameObject);
		});
		seqTextPoints.Play ();

		GameController.instance.IncreasePoints (points);
	}

	/// <summary>
	/// Re-runs the walk without advancing currentI, so the upgraded root is tested for another
	/// merge.
	/// </summary>
	void FinishJoinEffectAtHex(Hex h) {
		CheckCurrentHex ();
	}

	void UpgradeTileAtHex(Hex h) {
		GameObject tile = GetGameObjectOfMatrix(matrixFill, h);
		Tile tileObj = tile.GetComponent<Tile> ();
		tileObj.Upgrade ();
		// Tracks the highest dot reached, which GetBestReplaceDot uses as its starting point.
		if (tileObj.dot > GameController.instance.MAX_DOT) {
			GameController.instance.MAX_DOT = tileObj.dot;
		}

	}

	void ShowGameObject(GameObject gameObject) {
		gameObject.SetActive (true);
	}

	void DestroyGameObject(GameObject gameObject) {
		Destroy (gameObject);
	}

	/// <summary>
	/// Maps the cube difference between two hexes to a z angle in 60-degree steps. For example,
	/// (1,0,-1) gives 0 and (0,1,-1) gives 60; a zero difference matches no branch and stays 0.
	/// </summary>
	protected virtual Vector3 GetJointRotation(Hex currentHex, Hex targetHex) {
		Hex subtractHex = Hex.Subtract (targetHex, currentHex);
		float angle = 0;
		if (subtractHex.r > 0 && subtractHex.s < 0) {
			angle = 60;
		} else if (subtractHex.q > 0 && subtractHex.s < 0){
			angle = 0;
		} else if (subtractHex.q > 0 && subtractHex.r < 0){
			angle = -60;
		} else if (subtractHex.r < 0 && subtractHex.s > 0){
			angle = -120;
		} else if (subtractHex.q < 0 && subtractHex.s > 0){
			angle = 180;
		} else if (subtractHex.q < 0 && subtractHex.r > 0){
			angle = 120;
		}

		return new Vector3(0, 0, angle);
	}

	/// <summary>
	/// Searches from MAX_DOT down to 1 for the highest dot value that would trigger a merge if a
	/// tile with that dot were dropped into an empty cell next to a tile with the same dot. It
	/// returns -1 when there is none.
	/// </summary>
	public int GetBestReplaceDot() {

		Debug.Log ("================================================");
		for (int i = GameController.instance.MAX_DOT; i >= 1; i--) {

			Debug.Log ("Test " + i);
			GameObject[] gameObjects = GameObject.FindGameObjectsWithTag ("Tile" + i);
			if (gameObjects.Length < 2) {
				continue;
			}
			// A clone is parked off screen and temporarily written into each candidate cell so
			// CheckCanGroupAtRoot can test it without touching real tiles.
			GameObject tileOutBoard = Instantiate (gameObjects[0]);
			tileOutBoard.transform.position = new Vector3 (-10, -10);
			foreach (GameObject tileObj in gameObjects) {
				Tile tile = tileObj.GetComponent<Tile> ();
				Tile tileOutBoardObj = tileOutBoard.GetComponent<Tile> ();
				Hex tileHex = tile.myHex;
				for (int j = 0; j < neighboursDelta.Length; j++) {
					tileOutBoardObj.dotTemp = tileOutBoardObj.dot;
					Hex targetHex = Hex.Add (tileHex, neighboursDelta [j]);
					if (GetGameObjectOfMatrix(matrix, targetHex) != null && GetGameObjectOfMatrix(matrixFill, targetHex) == null) {
						
						tileOutBoardObj.myHex = targetHex;
						SetGameObjectOfMatrix (matrixFill, targetHex, tileOutBoard);
						List<Hex>[] listNeighbour = CheckCanGroupAtRoot (targetHex);
						if (listNeighbour != null) {

							// A successful check leaves the found tiles marked -1, so their
							// dotTemp is restored here before the probe is removed.
							for (int group = 0; group < listNeighbour.Length; group++) {
								foreach (Hex hex in listNeighbour[group]) {
									GameObject neighbourObj = GetGameObjectOfMatrix(matrixFill, hex);
									Tile neighbourTile = neighbourObj.GetComponent<Tile> ();
									neighbourTile.dotTemp = neighbourTile.dot;
								}
							}

							Destroy (tileOutBoard);								
							SetGameObjectOfMatrix (matrixFill, targetHex, null);							
							return i;
						} else {
							SetGameObjectOfMatrix (matrixFill, targetHex, null);
						}
					}
				}

			}

			Destroy (tileOutBoard);
		}
		return -1;
	}

	/// <summary>
	/// Game over only when no board cell in matrixFill is empty; it does not test whether the next
	/// block fits.
	/// </summary>
	public virtual bool CheckGameOver() {
		
		for(int q = -N;q <= N;q++)
		{
			
			int r1 = Mathf.Max(-N, -q-N);
			int r2 = Mathf.Min(N, -q+N);

			for(int r = r1;r <= r2;r++)
			{
				int s = -q-r;
				Hex h = new Hex (q, r, s);
				GameObject tile = Utilities.GetHexMatrixValue (matrixFill, N, h);
				if (tile == null) {
					return false;
				}
			}

		}

		return true;
	}


	/// <summary>
	/// Tries every board cell as the center for the given offsets, using the same bounds and
	/// occupancy test as block placement, and returns true at the first fit.
	/// </summary>
	public bool CheckCanFill(Hex[] hexPoints) {
		for(int q = -N;q <= N;q++)
		{
			int r1 = Mathf.Max(-N, -q-N);
			int r2 = Mathf.Min(N, -q+N);

			for(int r = r1;r <= r2;r++)
			{
				int s = -q-r;
				Hex h = new Hex (q, r, s);

				bool valid = true;
				foreach (Hex point in hexPoints) {
					Hex calculatePoint = Hex.Add (h, point);
					if (calculatePoint.q < -N || calculatePoint.q > N || calculatePoint.r < -N || calculatePoint.r > N || calculatePoint.s < -N || calculatePoint.s > N) {
						valid = false;
						break;
					}
					GameObject currentObj = Utilities.GetHexMatrixValue (matrixFill, N, calculatePoint);
					if (currentObj) {
						valid = false;
						break;
					}
				}

				if (valid) {
					return true;
				}
			}

		}
		return false;
	}

	/// <summary>
	/// Destroys and clears only the placed tiles; the background tiles in matrix stay.
	/// </summary>
	public virtual void Reset () {
		canRandomTwo = true;

		for(int q = -N;q <= N;q++)
		{
			
			int r1 = Mathf.Max(-N, -q-N);
			int r2 = Mathf.Min(N, -q+N);

			for(int r = r1;r <= r2;r++)
			{
				int s = -q-r;
				Hex h = new Hex(q, r, s);
				GameObject tile =  GetGameObjectOfMatrix(matrixFill, h);
				if (tile) {
					Destroy (tile);
					SetGameObjectOfMatrix(matrixFill, h, null);
				}

			}

		}
	}

	void Update()
	{
	}




	protected Color GetTileBgrColor() {
		GameData gameData = GameData.GetSharedGameData ();
		Color tileBgrColor = tileBgrColorNight;

		if (gameData.isDay) {
			tileBgrColor = tileBgrColorDay;
		}

		return tileBgrColor;
	}

	/// <summary>
	/// Observer callback for the day/night notification. It recomputes the colour and repaints
	/// every background tile.
	/// </summary>
	public virtual void UpdateDayNightMode() {
		currentTileBgrColor = GetTileBgrColor ();

		for(int q = -N;q <= N;q++)
		{
			int r1 = Mathf.Max(-N, -q-N);
			int r2 = Mathf.Min(N, -q+N);
			for(int r = r1;r <= r2;r++)
			{
				int s = -q-r;
				Hex h = new Hex(q, r, s);
				GameObject tile = GetGameObjectOfMatrix (matrix, h);
				tile.GetComponent<SpriteRenderer> ().color = currentTileBgrColor;
			}

		}



	}


	/// <summary>
	/// Unsubscribes so the notification centre holds no reference to a destroyed board.
	/// </summary>
	protected virtual void OnDestroy() {
		NotificationCenter.DefaultCenter.RemoveObserver(this, "UpdateDayNightMode");
	}
}
