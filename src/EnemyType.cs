/*
 * Enemy kinds, with Unknown as the default zero value.
 */
using UnityEngine;

namespace UntitledTankGame {
	public enum EnemyType{
		Unknown,
		Egg,
		BlerglingEgg,
		Blergling,
		HydraliskEgg,
		Hydralisk,
		Mutalisk,
		VolatileBlerglingEgg,
		VolatileBlergling,
		Ultralisk
	}

}
