/*
 * A two-ring spinning effect adopts a tile and grows it slightly. It then pulses and shrinks
 * itself to nothing before destroying both itself and the tile.
 */
using UnityEngine;
using DG.Tweening;

public class HexEffect : MonoBehaviour {

    public static float time = 1.2f;
    GameObject tile;
    public GameObject effectInside;
    public GameObject effectOutside;

    // Use this for initialization
    void Start () {
        // SetLoops(-1) repeats forever. The rings turn in opposite directions, one full turn per
        // second each.
        effectOutside.transform.DORotate(new Vector3(0f, 0f, 360.0f), 1.0f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);       
        effectInside.transform.DORotate(new Vector3(0f, 0f, -360.0f), 1.0f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

    }

    public void RunEffect(GameObject tileObj) {
        tile = tileObj;
        tile.transform.SetParent(this.transform);
        // The tile's growth runs alongside the first half of the sequence below.
        tile.transform.DOScale(Vector3.one * 1.1f, HexEffect.time * 0.5f);
        var seq = DOTween.Sequence();
        // The whole run lasts time: with the default 1.2, that is 0.6 seconds to scale to one and
        // 0.6 seconds to shrink to zero.
        seq.Append(transform.DOScale(Vector3.one, HexEffect.time * 0.5f));
        seq.Append(transform.DOScale(Vector3.zero, HexEffect.time * 0.5f));
        seq.AppendCallback(()=> {
            DestroyGameObject(gameObject);
        });
        seq.Play();
    }

    /// <summary>
    /// Removes the adopted tile and then the object passed in, which here is the effect's own
    /// object.
    /// </summary>
    private void DestroyGameObject(GameObject gameObject) {
        Destroy(tile);
        Destroy(gameObject);
    }
    // Update is called once per frame
    void Update () {
		
	}
}
