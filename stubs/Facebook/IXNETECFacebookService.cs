// Stand-in for the game's Facebook service: Facebook sign-in and the cloud save kept with it.
// There is no Facebook here: the player is not logged in, login is refused, no cloud save is
// ever found and saving reports failure.
using System;

namespace IXNETEC.Services
{
	/// <summary>
	/// A cloud save found for the logged-in player.
	/// </summary>
	public class FBSaveDataInfo
	{
	}

	public class IXNETECFacebookService
	{
		public bool IsLoggedIn
		{
			get { return false; }
		}

		public bool IsFoundSave
		{
			get { return false; }
		}

		public void Login(Action<bool> cb)
		{
			Console.Error.WriteLine("Facebook stand-in: no Facebook, login refused");
			cb(false);
		}

		public void SaveData(Action<bool> cb)
		{
			Console.Error.WriteLine("Facebook stand-in: no Facebook, data not saved");
			cb(false);
		}
	}
}
