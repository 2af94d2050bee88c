/*
 * Pulses the message text's scale up to 1.1 over 0.7 seconds, looping forever and restarting from
 * the original scale each loop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MagicHatAdd : MonoBehaviour
{
    public GameObject background;
    public Text textMessage;
    public Text textNumHat;

    void Start()
    {
        textMessage.gameObject.transform.DOScale(Vector3.one * 1.1f, 0.7f)
            .SetLoops(-1);

    }

    void Update()
    {
        
    }
}
