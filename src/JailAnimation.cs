/*
 * Fires the Animator trigger playJailAnimations when a Player-tagged collider enters.
 */
using UnityEngine;

public class JailAnimation : MonoBehaviour {

	void OnTriggerEnter (Collider other) 
	{
		if(other.gameObject.tag=="Player")
		{
			GetComponent<Animator>().SetTrigger("playJailAnimations");
		}	
	}
}
