/*
 * Component holding a public joint reference, with empty Start and Update.
 */
using UnityEngine;

public class TestRotate : MonoBehaviour 
{
	public GameObject joint;

	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
}
