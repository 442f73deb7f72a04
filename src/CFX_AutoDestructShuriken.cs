/*
 * Every half second while enabled, checks whether the particle system and its children have
 * finished, then either deactivates or destroys the GameObject.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {

	public bool OnlyDeactivate;
	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive ()
	{
		ParticleSystem ps = GetComponent<ParticleSystem>();
		while(true && ps != null)
		{
			yield return new WaitForSeconds(0.5f);
			if(!ps.IsAlive(true))
			{
				if(OnlyDeactivate)
				{	
					// Deactivating lets a later re-enable restart the check through OnEnable.
					this.gameObject.SetActive(false);
					break;
				}
				else
					GameObject.Destroy(this.gameObject);
				break;
			}
		}
		
	}
	
}
