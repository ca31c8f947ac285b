/// <summary>
/// Names for the clip slots of the Sounds pool.
/// </summary>
public class SoundManager {
	public static class ELCLIPS {
		public const int door_knock = 4;
	}
}
