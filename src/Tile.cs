/*
 * A game tile shows a dot value from 1 to 7, where 7 (M) swaps its dot sprite for a special shape
 * and a looping halo. RandomTile draws a value that differs from a given one, and Upgrade raises
 * the value by one. Both go through UpdateTileUI, which sets the tag, sprite and color from shared
 * static tables. For values below M, InitShareResources must have run first, because UpdateTileUI
 * indexes the static sprites array.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Tile : MonoBehaviour {

    public int dot = 1;
    public int dotTemp = 1;
    public Hex myHex;
    public SpriteRenderer spDot;

    public SpriteRenderer spShape;
    public Sprite spriteShapeM;
    public GameObject effectM;
    public GameObject prefabEffectM;

    /// <summary>
    /// Indexed by dot - 1, so dot 1 is yellow and M (7) is white.
    /// </summary>
    public static Color[] colors = {
        new Color(255.0f/255.0f, 211.0f/255.0f, 2.0f/255.0f),       //yellow
        new Color(179.0f/255.0f, 131.0f/255.0f, 251.0f/255.0f),     //purple
        new Color(250.0f/255.0f, 84.0f/255.0f, 72.0f/255.0f),       //red
        new Color(213.0f/255.0f, 103.0f/255.0f, 200.0f/255.0f),     //pink
        new Color(69.0f/255.0f, 210.0f/255.0f, 230.0f/255.0f),      //cyan
        new Color(67.0f/255.0f, 237.0f/255.0f, 89.0f/255.0f),       //green
        Color.white                                                 //M
    };

    public static Sprite[] sprites;
    private int M = 7;

    /// <summary>
    /// Loads Sprites/Dots/1 through 7 once. Later calls keep the cached array.
    /// </summary>
    public static void InitShareResources() {
        if (sprites == null) {
            int n = 7;
            sprites = new Sprite[n];
            for (int i = 0; i < n; i++) {
                sprites[i] = Resources.Load<Sprite>("Sprites/Dots/" + (i + 1));
            }
        }
    }
	void Start () {
    }

	void Update () {
	}

    public int RandomTile(int lastDot) {
        dot = lastDot;
        // Starting dot at lastDot forces at least one draw, and the loop repeats until the drawn
        // value differs from lastDot.
        while (dot == lastDot) {
            if (GameController.instance.MAX_DOT == M) {
                // r runs from 1 to 25, so M comes with a chance of 1 in 25.
                int r = Random.Range(1, 26);
                if (r == 2) {
                    dot = M;
                }
                else {
                    // Range(1, 19) gives 1 to 18, so 6 takes 1 in 18 of the remaining draws.
                    if (Random.Range(1, 19) == 2) {
                        dot = M - 1;
                    }
                    else {
                        // Range(1, 5) gives 1 to 4, so this branch never yields 5.
                        dot = Random.Range(1, M - 2);
                    }
                }
            }
            else {
                // Otherwise the draw is uniform over 1 to MAX_DOT inclusive.
                dot = Random.Range(1, GameController.instance.MAX_DOT + 1);
            }
        }
        dotTemp = dot;
        tag = "Tile" + dot;
        UpdateTileUI(dot, false);
        return dot;
    }

    public void Upgrade() {
        // Capped at M: a tile already at 7 is left unchanged.
        if (dot < M) {
            dot += 1;
            dotTemp = dot;
            tag = "Tile" + dot;
            // Passing true tweens the color over 0.5 seconds instead of setting it at once.
            UpdateTileUI(dot, true);
        }
    }

    public void HideContentInside() {
        if (spDot) {
            spDot.gameObject.SetActive(false);
        }
        if (effectM) {
            effectM.SetActive(false);
        }
    }

    public void UpdateTileUI(int d, bool colorTo) {
        dot = d;
        dotTemp = d;
        tag = "Tile" + dot;
        if (dot == M) {
            // At M, the dot sprite object is removed and replaced by the M shape and a halo effect
            // centred on the tile.
            Destroy(spDot.gameObject);
            spShape.sprite = spriteShapeM;
            effectM = Instantiate(prefabEffectM);
            effectM.transform.SetParent(this.transform);
            effectM.transform.localPosition = Vector3.zero;
            GameObject halo = effectM.transform.Find("halo").gameObject;
            var seq = DOTween.Sequence();
            seq.Append(halo.transform.DOScale(Vector3.one * 1.4f, 0.4f));
            // The halo grows to 1.4 over 0.4 seconds and restarts on every loop, indefinitely.
            seq.SetLoops(-1);
            seq.Play();
        }
        else {
            spDot.sprite = sprites[dot - 1];
        }
        if (colorTo) {
            spShape.DOColor(colors[dot - 1], 0.5f);
        }
        else {
            spShape.color = colors[dot - 1];
        }
    }

    public Color GetCurrentColor() {
        return colors[dot - 1];
    }

    public bool CheckIsM() {
        return dot == M;
    }

    /// <summary>
    /// Whether the tile is M once Upgrade has run.
    /// </summary>
    public bool CheckIsMAfterUpgrade() {
        // True for 6 and 7: a 6 becomes M on Upgrade, and a 7 stays at M.
        return dot >= M - 1;
    }

}
