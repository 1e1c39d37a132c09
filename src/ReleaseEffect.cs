// The effect shown when a block breaks from a hit beside a release.
public static class ReleaseEffect {

	public static void Create( Block block ){
		BlockEffect.Create( "effect_release", block );
	}
}
