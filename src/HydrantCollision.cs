/*
 * When a Player- or Thief-tagged object hits the hydrant, hides its mesh and collider, spawns
 * hoseParticles at its position and destroys that copy after 5 seconds.
 */
using UnityEngine;




public class HydrantCollision : MonoBehaviour
{
	public GameObject hoseParticles;

	private void OnCollisionEnter (Collision other)
	{
	
	GameObject tempObject = null;

		if(other.gameObject.tag=="Player" || other.gameObject.tag=="Thief")
		{
			gameObject.GetComponent<MeshRenderer>().enabled = false;
			gameObject.GetComponent<BoxCollider>().enabled = false;
			tempObject= Instantiate(hoseParticles,transform.position,Quaternion.identity);
		}
		
		
		if(tempObject != null)
		{
			Destroy(tempObject, 5.0f);
		}
	}
}
