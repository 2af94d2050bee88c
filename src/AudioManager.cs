/*
 * Holds inspector-assigned music source and sound clip references; Start and Update do nothing.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

    public AudioSource audioSourceMusic;
    public AudioClip music;

    public AudioClip soundButton;
    public AudioClip soundDrop;
    public AudioClip soundGameOver;

	void Start () {
    }

	void Update () {
	}
}
