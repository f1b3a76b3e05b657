/*
 * Static helpers that restart an object's particle systems or spawn a self-destroying effect.
 */
using UnityEngine;

public class Utils {

	public static void RestartGameObjectParticle(GameObject obj)
	{
		ParticleSystem[] particles = obj.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particle in particles) {
			particle.Stop();
			particle.Play();
		}
	}

	public static GameObject PlayEffectObj(GameObject pre, Vector3 pos, float life = 5f)
	{
		GameObject objRoot = GameObject.Find("EffectRoot");
		GameObject obj = GameObject.Instantiate<GameObject>(pre, objRoot.transform);
		// The added ShortEffectObject moves the copy to pos at Start and destroys it after life
		// seconds.
		ShortEffectObject effect = obj.AddComponent<ShortEffectObject>();
		obj.SetActive(true);
		effect.Init(pos, life);
		return obj;
	}
}
