/// <summary>
/// Shared values of the game scene.
/// </summary>
public static class SV {
	/// <summary>
	/// The layer of the enemies' colliders.
	/// </summary>
	public static int enemyLayer = 8;
}
