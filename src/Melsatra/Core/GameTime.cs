using UnityEngine;

namespace Melsatra
{
	public static class GameTime
	{
		/// <summary>
		/// The save's game time when this launch began (UserData.GameTime, set at load).
		/// </summary>
		public static float StartTime;

		/// <summary>
		/// Seconds of game time over all launches; it only grows, as the engine's frame clock does.
		/// </summary>
		public static float CurrentGameTime
		{
			get
			{
				return StartTime + Time.time;
			}
		}
	}
}
