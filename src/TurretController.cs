/*
 * Aims the turret at whatever the mouse ray hits and fires projectiles while the left button is
 * held, doing both only on frames where the ray hits a collider.
 */
using UnityEngine;


namespace UntitledTankGame {
	public class TurretController : MonoBehaviour {
		public float TraverseSpeed = 1.5f;
		public float FireRate = 0.1f;
		private float FireCooldown = 0;
	
		public AudioClip GunShoot;
		public AudioSource TankSounds;

		public GameObject MuzzleFlash;
		public Component MuzzleBreak;

		public GameObject Projectile;

		private bool IsFireDown = false;

		// Start is called before the first frame update
		void Start() {

		}

		// Update is called once per frame
		void Update() {
			if( Input.GetMouseButtonUp( 0 ) ) {
				IsFireDown = false;
				// Zeroing the cooldown makes the next press fire on its first frame.
				FireCooldown = 0;
			}

			if( Physics.Raycast( Camera.main.ScreenPointToRay( Input.mousePosition ), out RaycastHit hit ) ) {
				Vector3 point = hit.point;

				if( Input.GetMouseButtonDown( 0 ) ) {
					IsFireDown = true;
				}

				if( IsFireDown ) {
					FireCooldown -= Time.deltaTime;
					// With FireRate 0.1 this fires about ten shots per second, and at most one per
					// frame.
					if( FireCooldown <= 0 ) {
						FireCooldown = FireRate;
						HandleFire( point );
					}
				}

				if( Vector3.Distance( transform.position, point ) > 1 ) {
					Vector3 directionToTarget = ( point - transform.position );
					// Turns at most TraverseSpeed radians per second toward the point, then drops
					// the vertical part so the turret only yaws.
					directionToTarget = Vector3.RotateTowards( gameObject.transform.forward, directionToTarget.normalized, TraverseSpeed * Time.deltaTime, 0 );
					directionToTarget.y = 0;
					gameObject.transform.rotation = Quaternion.LookRotation( directionToTarget );
				}
			}
		}

		private void HandleFire( Vector3 mouseWorldPos ) {
			SpawnProjectile();
			Debug.DrawLine( MuzzleBreak.transform.position, mouseWorldPos );
		}

		private void SpawnProjectile() {
			// The projectile is parented to the muzzle, keeping its prefab's local position and
			// rotation relative to it.
			Instantiate( Projectile, MuzzleBreak.transform, false );
			TankSounds.PlayOneShot(GunShoot, 0.5f);
		}

		/// <summary>
		/// Spawns two muzzle-flash particle copies at the muzzle, oriented 180 degrees apart about
		/// world Z, by rotating this transform in place.
		/// </summary>
		private void FireMuzzleFlash() {
			var ps = MuzzleFlash.GetComponent<ParticleSystem>();
			var t = transform;
			t.Rotate( new Vector3( 0, 0, 90 ), Space.World );
			Vector3 position = MuzzleBreak.transform.position;
			Instantiate( ps, position, t.rotation );

			t.Rotate( new Vector3( 0, 0, 180 ), Space.World );
			Instantiate( ps, position, t.rotation );
		}
	}

}
