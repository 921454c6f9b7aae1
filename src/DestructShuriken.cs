/*
 * Polls its ParticleSystem every half second after enable. Once no particles, including those of
 * child systems, remain alive, it deactivates or destroys the GameObject, depending on
 * OnlyDeactivate.
 */
using UnityEngine;
using System.Collections;

[RequireComponent( typeof(ParticleSystem))]
public class DestructShuriken : MonoBehaviour 
{
	public bool OnlyDeactivate;

	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive ()
	{
        ParticleSystem ps = GetComponent<ParticleSystem>();

		while(ps != null)
		{
			yield return new WaitForSeconds(0.5f);
			if(!ps.IsAlive(true))
			{
				if(OnlyDeactivate)
				{
					this.gameObject.SetActive(false);
				}
				else
					GameObject.Destroy(this.gameObject);
						
				break;
			}
		}
	}
}
