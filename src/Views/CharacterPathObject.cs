/*
 * Holds one step of a character's path, made of an iso spot, an animation name, a facing vector
 * and a teleport flag. Update replaces every field except Teleport.
 */
using UnityEngine;

namespace IXNETEC.Views
{
	public class CharacterPathObject
	{
		public IsoSpot IsoSpot;
		public string AnimationName;
		public Vector3 Facing;
        public bool Teleport;

		public CharacterPathObject(IsoSpot isoSpot, string animationName, Vector3 facing, bool teleport)
		{
			IsoSpot = isoSpot;

			AnimationName = animationName;
			Facing = facing;

			Teleport = teleport;
		}

		public void Update(IsoSpot isoSpot, string animationName, Vector3 facing)
		{
			IsoSpot = isoSpot;

			AnimationName = animationName;
			Facing = facing;
		}
	}
}
