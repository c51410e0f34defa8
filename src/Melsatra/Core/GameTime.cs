using UnityEngine;

namespace Melsatra
{
	public static class GameTime
	{
		/// <summary>
		/// Seconds of game time since start; it only grows, as the engine's frame clock does.
		/// </summary>
		public static float CurrentGameTime
		{
			get
			{
				return Time.time;
			}
		}
	}
}
