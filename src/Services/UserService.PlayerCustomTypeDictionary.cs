using System.Collections.Generic;
using IXNETEC.Business;
using UnityEngine;
using UnityEngine.UI;
using SQLite4Unity3d;
using DG.Tweening;
using Serializable = System.SerializableAttribute;
#if UNITY_IOS
using forceTouchHandlerNamespace;
#endif

namespace IXNETEC.Services
{
	public partial class UserService
	{
		private Dictionary<string, Dictionary<string, List<int>>> PlayerCustomTypeToGenderDictionary
		{
			get
			{
				if (_playerCustomTypeToGenderDictionary == null)
				{
					_playerCustomTypeToGenderDictionary = new Dictionary<string, Dictionary<string, List<int>>>();
				}
				return _playerCustomTypeToGenderDictionary;
			}

		}
	}
}
