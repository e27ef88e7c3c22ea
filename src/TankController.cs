/*
 * Drives the player tank as a four-state driver machine stepped every physics tick. Holding Space
 * moves the driver from operating, through a two-second preparation, into repairing; releasing it
 * leads back through another two-second preparation. Only the operating state moves the tank,
 * always tangent to a circle around WorldCenter, and only the repairing state restores health.
 * Damage reaching zero ends the game as a loss and healing reaching MaxHealth ends it as a win,
 * after which input stops and the main menu loads when the restart timer runs out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace UntitledTankGame {
	/// <summary>
	/// Main Class Responsible for handling tank movement, taking damage, repairing and ending the game (in win or loss).
	/// </summary>
	public class TankController : MonoBehaviour {
		public Canvas GameOverUI;
		public Text EndCondition;

		private bool GameEnded = false;
		private float TimeToRestart = 10f;

		public Vector3 WorldCenter = new Vector3(256f, 0f, 256f);
		public float Speed = 10f;
		public int MaxHealth = 100;


		public enum DriverTankState {
			OperatingTank,  PreparingToRepair,  Repairing,      PreparingToOperate
		}


		public DriverTankState driverTankState { get; private set; }
		private float TimeInState = 0f;

		private const float PrepareTimeForRepair = 2f;
		private const float PrepareTimeForOperate = 2f;
		private const float RepairTickInterval = 1f;
		private float TimeSinceLastRepairTick = 0f;

		public ParticleSystem RepairParticles;

		public GameObject TankOperator;
		private GameObject TankOperatorInst;
		public Component TankOperatorAnchor;

		public int CurrentHealth;
		public bool IsMoving = false;

		

		public void Start() {
			// Health that is unset (0) or already full starts at 30, so a win needs 70 repair
			// ticks, which is more than 70 seconds of repairing.
			if( CurrentHealth == 0 || CurrentHealth == MaxHealth ) CurrentHealth = 30;
			GameOverUI.enabled = false;
		}


		void FixedUpdate() {
			if ( GameEnded ) {
				// Inside FixedUpdate, Time.deltaTime is the fixed step, so this counts down
				// TimeToRestart seconds of physics time.
				TimeToRestart -= Time.deltaTime;
				if ( TimeToRestart < 0 ) {
					SceneManager.LoadScene( "Main Menu" );
				}
				return;
			}

			// This is advanced before ProcessState runs, and a state change during that call
			// resets it to 0.
			TimeInState += Time.deltaTime;

			HandleInput();
		}

		public void OnWin() {
			EndCondition.text = "You WIN!";
			GameOverUI.enabled = true;
			GameEnded = true;
		}

		public void OnLose() {
			// Once the game has ended, later calls are ignored.
			if ( GameEnded ) return;
			EndCondition.text = "You LOSE!";
			GameOverUI.enabled = true;

			GameEnded = true;
		}

		public void DoDamage( int amount ) {
			CurrentHealth -= amount;
			CurrentHealth = Mathf.Clamp( CurrentHealth, 0, MaxHealth );
			if( CurrentHealth < 1 ) {
				OnLose();
			}
		}

		public void DoHealing( int amount ) {
			CurrentHealth += amount;
			CurrentHealth = Mathf.Clamp( CurrentHealth, 0, MaxHealth );
			if( CurrentHealth >= MaxHealth ) {
				OnWin();
			}
		}

		private void ChangeState( DriverTankState dts ) {
			// Re-entering the current state does nothing, so the timers and particles are left
			// untouched.
			if ( driverTankState == dts ) return;
			//Do Entry:
			switch ( dts ) {
			case DriverTankState.Repairing:
				// The check keeps a single operator: going from PreparingToOperate back to
				// Repairing reuses the instance, which is only destroyed on entering
				// OperatingTank.
				if ( !TankOperatorInst ) TankOperatorInst =
					Instantiate( TankOperator, TankOperatorAnchor.transform );
				RepairParticles.Play();
				break;
			}
			//Do Exit:
			switch (driverTankState )
			{
			case DriverTankState.PreparingToOperate:
				switch( dts ) 
				{
				case DriverTankState.OperatingTank:
					Destroy( TankOperatorInst );
					break;
				}
				break;
			}
			if ( driverTankState == DriverTankState.Repairing && dts != driverTankState ) {
				RepairParticles.Stop();
			}
			driverTankState = dts;
			TimeInState = 0;
			TimeSinceLastRepairTick = 0;
		}
		
		


		private void HandleInput() {
			ProcessState();
		}


		private void ProcessState() {

			if( Input.GetKey( KeyCode.Space ) ) {
				switch( driverTankState ) {
				case DriverTankState.OperatingTank:
					ChangeState( DriverTankState.PreparingToRepair );
					break;
				case DriverTankState.PreparingToOperate:
					ChangeState( DriverTankState.Repairing );
					break;
				}
			} else {
				switch( driverTankState ) {
				case DriverTankState.PreparingToRepair:
					ChangeState( DriverTankState.OperatingTank );
					break;
				case DriverTankState.Repairing:
					ChangeState( DriverTankState.PreparingToOperate );
					break;
				}
			}

			switch( driverTankState ) {
			case DriverTankState.OperatingTank:
				OperateTank();
				break;
			case DriverTankState.Repairing:
				// Heals once more than RepairTickInterval has passed since the last tick. With
				// 0.02-second steps the first heal comes at TimeInState 1.02 and the next near
				// 2.04.
				if (TimeInState - TimeSinceLastRepairTick> RepairTickInterval) {
					DoHealing(1);
					TimeSinceLastRepairTick = TimeInState;
				}
				break;
			case DriverTankState.PreparingToOperate:
				if( TimeInState > PrepareTimeForOperate ) {
					ChangeState( DriverTankState.OperatingTank );
				}
				break;
			case DriverTankState.PreparingToRepair:
				if( TimeInState > PrepareTimeForRepair ) {
					ChangeState( DriverTankState.Repairing );
				}
				break;
			}
		}

		private void OperateTank() {
			float v = Input.GetAxis( "Vertical" );
			v *= Speed;
			v *= Time.deltaTime;
			// With no input, both position and facing stay unchanged.
			if ( MathUtils.IsZero( v ) ) return;
			Vector3 dirFromCenter = ( transform.position - WorldCenter );
			Vector3 radialDir = dirFromCenter.normalized;
			// This is the tangent to the circle. East of the center, the radial (1,0,0) crossed
			// with up gives a forward of (0,0,1).
			Vector3 forwardDir = Vector3.Cross( radialDir, Vector3.up ).normalized;
			transform.forward = forwardDir;
			transform.right = radialDir;
			transform.position = transform.position + forwardDir * v;
		}

	}
}
