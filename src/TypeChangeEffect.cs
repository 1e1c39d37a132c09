// The effect shown when a block changes its type.
public static class TypeChangeEffect {

	public static void Create( Block block ){
		BlockEffect.Create( "effect_type_change", block );
	}
}
