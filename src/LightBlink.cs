/*
 * Alternates two light objects forever, each on for half a second while the other is off; lights
 * needs at least two entries.
 */
using UnityEngine;
using System.Collections;

public class LightBlink : MonoBehaviour {
    
	public GameObject[] lights;
	
	void Start () 
	{
		StartCoroutine(LightsBlink());
	}
	IEnumerator LightsBlink()
	{
		while (true)
		{
			lights[0].SetActive(true);
			lights[1].SetActive(false);

			yield return new WaitForSeconds(0.5f);

			lights[0].SetActive(false);
			lights[1].SetActive(true);

			yield return new WaitForSeconds(0.5f);
		}
	}
}
