/*
 * Runs a 5×5 square board, a subclass of Board. Start sets the neighbour offsets and loads the
 * tile prefab. InitBoard builds the grid of background tiles (matrix) and the grid of placed tiles
 * (matrixFill), and must run before any check or placement, since those read both grids and
 * tileSize. To place a block, GetTopLeftIndexOfBlock turns the world position of the block's [0,0]
 * tile into a board index. CheckBlockIsValid tests the fit and highlights it.
 * PlaceSelectedBlockInPosition moves the block's tiles into matrixFill through SetTileSelected and
 * hands their cells to CheckCanGroup. Hex is reused for cells, with q as row, r as column and s as
 * 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardSquare : Board 
{
	/// <summary>
	/// Width of the tile prefab's RectTransform, set in InitBoard. It is the spacing between tile
	/// centres and the cell size used to turn positions into indices.
	/// </summary>
	float tileSize;
	/// <summary>
	/// Always tileSize times the 5 tiles per side, so the board's full width and height.
	/// </summary>
	float boardSize;
		
	public BoardSquare()
	{
	}

	void Start () 
	{
		InitMain ();

		nListNeighbours = 4;
		// Four orthogonal steps, read as (row, column) offsets.
		neighboursDelta = new Hex[] 
		{
			new Hex (-1, 0, 0), new Hex (1, 0, 0),
			new Hex (0, -1, 0), new Hex (0, 1, 0),
		};

		// All eight surrounding cells: the orthogonal steps plus the four diagonals.
		neighboursDeltaEffect = new Hex[] 
		{
			new Hex (-1, 0, 0), new Hex (1, 0, 0), //Davant i darrera
			new Hex (0, -1, 0), new Hex (0, 1, 0), //Esquerra i dreta
			new Hex (1, 1, 0), new Hex (1, -1, 0), //Diagonals dreta
			new Hex (-1, 1, 0), new Hex (-1, -1, 0), //Diagonals esquerra
		};

		tilePrefab = Resources.Load<GameObject> ("Prefabs/Game Objects/TileSquare");
		spriteTileBgr = tilePrefab.GetComponent<SpriteRenderer>().sprite;
	}


	/// <summary>
	/// Off-board cells give null, so neighbour lookups at the edges need no bounds checks of their
	/// own.
	/// </summary>
	protected override GameObject GetGameObjectOfMatrix (GameObject[,] mtx, Hex h)
	{
		if (h.q >= 0 && h.q < mtx.GetLength(0) && 
			h.r >= 0 && h.r < mtx.GetLength(1)) 
		{
			return mtx [h.q, h.r];
		} 
		return null;
	}

	/// <summary>
	/// Writes outside the grid are ignored without error.
	/// </summary>
	protected override void SetGameObjectOfMatrix (GameObject[,] mtx, Hex h, GameObject value)
	{
		if (h.q >= 0 && h.q < mtx.GetLength(0) && 
			h.r >= 0 && h.r < mtx.GetLength(1)) 
		{
			mtx [h.q, h.r] = value;
		} 
	}

	public override void InitBoard(TileData[,] mtx)
	{
		int nTileLimit = 5;

		RectTransform rectTransform = tilePrefab.GetComponent<RectTransform> ();
		// Only the width is read, so tiles are treated as square.
		tileSize = rectTransform.rect.size.x;
		boardSize = tileSize * nTileLimit;

		matrix = new GameObject[nTileLimit, nTileLimit];

		matrixFill = new GameObject[nTileLimit, nTileLimit];

		// The board is centred on this object's origin. With tileSize 100, boardSize is 500: the
		// first row sits at y 200 and the first column at x -200, and both step 100 toward -200
		// and 200. Rows run downward and columns run right.
		float startVertical = boardSize/2 - tileSize / 2;
		for (int i = 0; i < nTileLimit; i++) 
		{
			// x is reset for every row, so each row starts at the left edge.
			float start = -boardSize/2 + tileSize/2;
			for (int j = 0; j < nTileLimit; j++) 
			{
				Vector3 tileLocalPosition = new Vector3 (start, startVertical);

				GameObject tileBgr = Instantiate (tilePrefab);
				SpriteRenderer spriteRendererTileBgr = tileBgr.GetComponent<SpriteRenderer> ();

				tileBgr.name = "Tile Bgr " + i + " - " + j;
				spriteRendererTileBgr.color = currentTileBgrColor;
				spriteRendererTileBgr.sortingLayerName = "Board";

				tileBgr.transform.parent = this.transform;
				tileBgr.transform.localPosition = tileLocalPosition;
				// matrix keeps the background tiles. matrixFill (allocated above) keeps placed
				// tiles, with null marking an empty cell.
				matrix [i, j] = tileBgr;

				start += tileSize;

				//-----
				if (mtx != null)
				{
					// mtx must be at least 5×5. A null entry leaves that cell empty.
					TileData tileData = mtx[i, j];
					if (tileData != null) 
					{
						// A fresh tile is built from the same prefab and styled with the saved
						// dot. SetTileSelected then records it in matrixFill and snaps it onto the
						// background tile.
						GameObject tileDot = Instantiate (tilePrefab);
						tileDot.GetComponent<Tile> ().UpdateTileUI (tileData.dot, false);

						SetTileSelected (tileDot, i, j);
					}
				}
			}
			startVertical -= tileSize;
		}
	}

	public override bool CheckBlockCanFillInBoard (GameObject block)
	{
		if (block == null)
			return false;
		
		Vector2 topLeftIndex = GetTopLeftIndexOfBlock (block);

		BlockS blockS = block.GetComponent<BlockS> ();
		return CheckBlockCanFillInBoardWithTopLeftIndex (blockS.matrix, topLeftIndex);
	}

	/// <summary>
	/// First checks that the top-left corner and the far corner both lie on the board, so every
	/// cell of the block's bounding box is in range. Then each non-null block cell must land on an
	/// empty matrixFill cell. Example: a 3×2 block at (3,4) gives 3+3-1 = 5, which is not below 5,
	/// so the result is false. The break leaves only the inner loop, but isCorrectMatrix stays
	/// false.
	/// </summary>
	public bool CheckBlockCanFillInBoardWithTopLeftIndex(GameObject[,] blockMatrix, Vector2 topLeftIndex)
	{
		int index_i = (int)topLeftIndex.x;
		int index_j = (int)topLeftIndex.y;
		if (index_i >= 0 && index_i < matrixFill.GetLength(0) && 
			index_j >= 0 && index_j < matrixFill.GetLength(1) && 
			
			index_i + blockMatrix.GetLength(0) - 1 < matrixFill.GetLength(0) && 
			index_j + blockMatrix.GetLength(1) - 1 < matrixFill.GetLength(1)) 
		{

			bool isCorrectMatrix = true;
			for (int i = 0; i < blockMatrix.GetLength(0); i++) 
			{
				for (int j = 0; j < blockMatrix.GetLength(1); j++) 
				{
					GameObject go = blockMatrix [i, j];
					if (go) 
					{
						int index_i_matrix = (int)topLeftIndex.x + i;
						int index_j_matrix = (int)topLeftIndex.y + j;

						if (matrixFill[index_i_matrix, index_j_matrix] != null) 
						{
							isCorrectMatrix = false;
							break;
						}
					}
				}
			}
			return isCorrectMatrix;
		}
		return false;
	}

	/// <summary>
	/// For each block cell that lands on the board, paints the background tile with a lighter
	/// version of that tile's colour and gives it the tile's sprite. Each such tile is added to
	/// highlightedTiles so ClearHighlightedTiles can act on it later.
	/// </summary>
	public override void HighlightForSelectedBlock (GameObject block)
	{
		Vector2 topLeftIndex = GetTopLeftIndexOfBlock (block);
		Block blockS = block.GetComponent<Block> ();

		Color highlightColor = Color.white;

		for (int i = 0; i < blockS.matrix.GetLength(0); i++) 
		{
			for (int j = 0; j < blockS.matrix.GetLength(1); j++) 
			{
				if (blockS.matrix [i, j] != null) 
				{
					int index_i = (int)topLeftIndex.x + i;
					int index_j = (int)topLeftIndex.y + j;

					if (index_i >= 0 && index_i < matrix.GetLength(0) && 
						index_j >= 0 && index_j < matrix.GetLength(1)) 
					{

						GameObject tileBgr = matrix [index_i, index_j];
						SpriteRenderer spriteRendererTileBgr = tileBgr.GetComponent<SpriteRenderer> ();

						GameObject tileDot = blockS.matrix [i, j];
						SpriteRenderer spriteRendererTileDot = tileDot.GetComponent<SpriteRenderer> ();

						spriteRendererTileBgr.color = Utilities.getLighterColor (spriteRendererTileDot.color);
						spriteRendererTileBgr.sprite = spriteRendererTileDot.sprite;

						highlightedTiles.Add (tileBgr);
					}
				}
			}
		}
	}
		
	/// <summary>
	/// The board's top-left corner is the centre of matrix[0,0], moved half a tile left and up. The
	/// distance from that corner to the block's [0,0] tile is divided by tileSize and floored. y is
	/// negated because rows grow downward. Example: tileSize 100, corner (-250,250), tile at
	/// (-140,60): the distance is (110,-190), so the result is row 1, col 1, returned as (row,
	/// col). This requires the block to have a tile at [0,0]. Positions left of or above the board
	/// give negative indices, which the fit checks reject.
	/// </summary>
	public Vector2 GetTopLeftIndexOfBlock(GameObject block)
	{
		BlockS blockS = block.GetComponent<BlockS> ();
		GameObject tileDot = blockS.matrix [0, 0];

		GameObject tileTopLeft = matrix [0, 0];
		Vector3 board_top_left_point = new Vector3 (tileTopLeft.transform.position.x - tileSize / 2, tileTopLeft.transform.position.y + tileSize / 2);

		Vector3 v_dist = tileDot.transform.position - board_top_left_point;
		int col = Mathf.FloorToInt (v_dist.x / tileSize);
		int row = Mathf.FloorToInt (- v_dist.y / tileSize);

		return new Vector2 (row, col);
	}

	public override bool  CheckBlockIsValid(GameObject block, bool highlight)
	{
		bool validBlock = CheckBlockCanFillInBoard (block);
		if (highlight) 
		{
			// Highlights are cleared even when the block no longer fits, so a stale highlight from
			// its last position does not stay.
			ClearHighlightedTiles ();
			if (validBlock) 
				HighlightForSelectedBlock (block);
		}
		return validBlock;
	}

	/// <summary>
	/// Tries every cell as the top-left corner and stops at the first fit, so a 5×5 board needs at
	/// most 25 probes.
	/// </summary>
	public bool CheckMatrixCanFillInBoard(int[,] matrix)
	{
		for (int i = 0; i < matrixFill.GetLength(0); i++) 
		{
			for (int j = 0; j < matrixFill.GetLength(1); j++) 
			{
				if (CheckMatrixCanFillInBoardWithIndex(matrix, new Vector2(i, j))) 
					return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Same fit rule as the GameObject version, but any non-zero entry marks an occupied block
	/// cell. index_i and index_j are reused as loop counters after the bounds test, so the board
	/// offsets are taken from topLeftIndex again.
	/// </summary>
	public bool CheckMatrixCanFillInBoardWithIndex(int[,] matrix, Vector2 topLeftIndex)
	{
		int index_i = (int)topLeftIndex.x;
		int index_j = (int)topLeftIndex.y;
		if (index_i >= 0 && index_i < matrixFill.GetLength(0) && 
			index_j >= 0 && index_j < matrixFill.GetLength(1) && 

			index_i + matrix.GetLength(0) - 1 < matrixFill.GetLength(0) && 
			index_j + matrix.GetLength(1) - 1 < matrixFill.GetLength(1)) 
		{

			bool isCorrectMatrix = true;
			for (index_i = 0; index_i < matrix.GetLength(0); index_i++) 
			{
				for (index_j = 0; index_j < matrix.GetLength(1); index_j++) 
				{
					int valueMatrix = matrix [index_i, index_j];
					if (valueMatrix != 0) 
					{
						int index_i_matrix = (int)topLeftIndex.x + index_i;
						int index_j_matrix = (int)topLeftIndex.y + index_j;

						if (matrixFill[index_i_matrix, index_j_matrix] != null) 
						{
							isCorrectMatrix = false;
							break;
						}
					}
				}
			}
			return isCorrectMatrix;
		} 
		return false;
	}

	/// <summary>
	/// Callers should confirm the fit first, because SetTileSelected writes to matrixFill without a
	/// bounds check. Each tile is reparented to the board before Destroy(block), so destroying the
	/// block container does not take the placed tiles with it.
	/// </summary>
	public override void PlaceSelectedBlockInPosition(GameObject block)
	{
		ClearHighlightedTiles ();

		List<Hex> hexesChecked = new List<Hex> ();

		BlockS blockS = block.GetComponent<BlockS> ();

		Vector2 topLeftIndex = GetTopLeftIndexOfBlock (block);

		int index_i = (int)topLeftIndex.x;
		int index_j = (int)topLeftIndex.y;

		for (int i = 0; i < blockS.matrix.GetLength(0); i++) 
		{
			for (int j = 0; j < blockS.matrix.GetLength(1); j++) 
			{
				GameObject tileDot = blockS.matrix [i, j];
				if (tileDot) 
				{
					SetTileSelected (tileDot, i + index_i, j + index_j);

					hexesChecked.Add (new Hex (i + index_i, j + index_j, 0));
				}
			}
		}

		// Only the cells just filled are passed on, as Hex(row, col, 0).
		CheckCanGroup (hexesChecked);

		Destroy (block);
	}

	/// <summary>
	/// r and c must be on the board. The BoardFill layer draws the tile over the background, and
	/// the dot's sortingOrder of 1 keeps it above the tile's 0. The position is copied from the
	/// background tile's world position.
	/// </summary>
	public void SetTileSelected(GameObject tile, int r, int c)
	{
		Tile tileS = tile.GetComponent<Tile> ();

		matrixFill [r, c] = tile;

		tileS.myHex = new Hex (r, c, 0);
		tile.transform.parent = this.transform;

		SpriteRenderer spriteRenderer = tile.GetComponent<SpriteRenderer> ();

		spriteRenderer.sortingLayerName = "BoardFill";
		spriteRenderer.sortingOrder = 0;

		if (tileS.spDot) 
		{
			tileS.spDot.sortingLayerName = spriteRenderer.sortingLayerName;
			tileS.spDot.sortingOrder = 1;
		}

		tile.name = "Tile Fill " + r + " - " + c;

		GameObject backgroundTile = matrix [r, c];

		tile.transform.position = backgroundTile.transform.position;
	}
		

	/// <summary>
	/// Maps an orthogonal step to a z angle. Up a row gives 90, left gives 180, down a row gives
	/// 270 and right gives 0. Example: from (2,2) to (1,2) the difference is (-1,0), so the angle
	/// is 90. A diagonal or zero step falls through to 0.
	/// </summary>
	protected override Vector3 GetJointRotation(Hex currentHex, Hex targetHex)
	{
		Hex diff = Hex.Subtract (targetHex, currentHex);

		float z = 0;
		if (diff.q < 0 && diff.r == 0) {
			z = 90;
		} else if (diff.q == 0 && diff.r < 0) {
			z = 180;
		} else if (diff.q > 0 && diff.r == 0) {
			z = 270;
		} else if (diff.q == 0 && diff.r > 0) {
			z = 0;
		}

		return new Vector3 (0, 0, z);
	}


	/// <summary>
	/// The game is over only when no empty cell exists. canRandomTwo becomes true, with an early
	/// return, once an empty cell has an empty neighbour to its right, below, left or above,
	/// meaning a two-cell shape still fits. Example: with a single empty cell the result is not
	/// over and canRandomTwo is false.
	/// </summary>
	public override bool CheckGameOver()
	{
		int[] di = new int[] { 0, 1, 0, -1 };
		int[] dj = new int[] { 1, 0, -1, 0 };

		canRandomTwo = false;
		bool isGameOver = true;
		for (int i = 0; i < matrixFill.GetLength(0); i++) 
		{
			for (int j = 0; j < matrixFill.GetLength(1); j++) 
			{
				if (matrixFill [i, j] == null) 
				{
					isGameOver = false;
					for (int index = 0; index < di.Length; index++) 
					{
						int row = i + di [index];
						int col = j + dj [index];

						if (row >= 0 && row < matrixFill.GetLength(0) && 
							col >= 0 && col < matrixFill.GetLength(1) && matrixFill [row, col] == null) 
						{

							canRandomTwo = true;
							return isGameOver;
						}
					}
				}
			}
		}
		return isGameOver;
	}

	/// <summary>
	/// Destroys only the placed tiles; background tiles stay. canRandomTwo is set true because an
	/// empty board always has room.
	/// </summary>
	public override void Reset()
	{
		canRandomTwo = true;
		for (int i = 0; i < matrixFill.GetLength(0); i++) 
		{
			for (int j = 0; j < matrixFill.GetLength(1); j++) 
			{
				if (matrixFill [i, j]) 
				{
					Destroy (matrixFill [i, j]);
					matrixFill [i, j] = null;
				}
			}
		}
	}

	/// <summary>
	/// Recolours every background tile, including any that are highlighted at the time.
	/// </summary>
	public override void UpdateDayNightMode()
	{
		currentTileBgrColor = GetTileBgrColor ();

		for (int i = 0; i < matrix.GetLength(0); i++) 
		{
			for (int j = 0; j < matrix.GetLength(1); j++) 
			{
				
				GameObject backgroundTile = matrix [i, j];
				SpriteRenderer spriteRenderer = backgroundTile.GetComponent<SpriteRenderer> ();
				spriteRenderer.color = currentTileBgrColor;
			}
		}
	}

	void Update () 
	{
		
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();
	}
}
