/*
 * Fades a camera explosion sprite in and then out. StartExplosionEffect shows the sprite and sets
 * speed to 4. Update then raises alpha by speed times deltaTime until it reaches 1, and lowers it
 * after that.
 */
using UnityEngine;

public class CameraSpriteEffects : MonoBehaviour {
	public SpriteRenderer explosionEffect;

	private bool reverse = false;
	private bool running = false;
	private float speed = 1;

	// Use this for initialization
	void Start () {
		explosionEffect.gameObject.SetActive(running);
	}
	
	// Update is called once per frame
	void Update () {
		if (running) {
			if (!reverse) {
				explosionEffect.color = new Color(explosionEffect.color.r, explosionEffect.color.g, explosionEffect.color.b, explosionEffect.color.a + Time.deltaTime * speed);
				if (explosionEffect.color.a >= 1f) {
					reverse = true;
				}
			} else {
				explosionEffect.color = new Color(explosionEffect.color.r, explosionEffect.color.g, explosionEffect.color.b, Mathf.Max(0f, explosionEffect.color.a - Time.deltaTime * speed));
			}
		}
	}

	public void StartExplosionEffect() {
		running = true;
		// Clearing reverse lets a new call restart the fade-in, even partway through a fade-out.
		reverse = false;
		// Alpha changes 4 per second, so each direction takes about a quarter second.
		speed = 4f;
		explosionEffect.gameObject.SetActive(running);
	}
}
