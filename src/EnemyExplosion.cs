// The effect shown when an enemy is released.
public static class EnemyExplosion {

	public static void Create( Block block ){
		BlockEffect.Create( "effect_enemy_explosion", block );
	}
}
