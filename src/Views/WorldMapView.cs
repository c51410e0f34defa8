/*
 * Shows the world map panel: a list of map rows, flags on a map image, and a plane marker for each
 * available investor. Init builds the row views and the flag lookup once and reuses them on later
 * calls. Each call then refreshes the rows, markers, key totals and translated text.
 * UpdatePlaneLocation runs on every Update call. It places each investor's marker along its route
 * and shows the investor with the shortest remaining cooldown in the header. Row clicks come back
 * through ElementViewCallback, which unlocks, travels or shows an alert.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IXNETEC.Business;

namespace IXNETEC.Views
{
	public class WorldMapView : BasePanelView
	{
		// Header
		public UnityEngine.UI.Image ImageHeader;
		public UnityEngine.UI.Image ImageInvestorHead;
		public UnityEngine.UI.Text TextDestinationPlace;
		public UnityEngine.UI.Text TextRemainTime;
		// Content
		public UnityEngine.UI.Text TextTotalCurrency;
		public UnityEngine.UI.LayoutGroup Grid;
		public GameObject WorldElementPrefab;
		public FlagObject[] FlagList;
		public UnityEngine.UI.Image ImageMap;
		public GameObject PlaneViewPrefab;
		public GameObject OfficePreparingPanel;
		public UnityEngine.UI.Text TextClearCount;
		public UnityEngine.UI.Text TextTotalKey;

		/// <summary>
		/// Each entry lines up by index with the ordered world-map id list used in
		/// UpdateElementList.
		/// </summary>
		private List<WorldMapElementView> _elementList;
		/// <summary>
		/// Maps a world-map id to its flag image. Marker positions are read from these flags'
		/// anchored positions.
		/// </summary>
		private Dictionary<int, Image> _worldMapIdToFlagDictionary;
		private bool _init;
		/// <summary>
		/// Maps an investor id to its plane marker. Markers are created in InitPlane.
		/// </summary>
		private Dictionary<int, WorldMapPlaneView> _imgPlaneDictionary;

		public WorldMapView()
		{
		}

		public void Init()
		{
			List<int> idList = UserService.GetOrderedUserWorldMapId();

			// Rows and the flag lookup are created only on the first call. Later calls index
			// _elementList by position, so the id list must not be longer than it was the first
			// time.
			if (!_init)
			{
				_elementList = new List<WorldMapElementView>();
				for (int i = 0, length = idList.Count; i < length; ++i)
				{
					GameObject go = GameObject.Instantiate(WorldElementPrefab);
					go.transform.SetParent(Grid.transform);
					go.transform.localScale = Vector3.one;

					WorldMapElementView elementView = go.GetComponent<WorldMapElementView>();
					_elementList.Add(elementView);
				}

				_worldMapIdToFlagDictionary = new Dictionary<int, Image>();
				for (int i = 0; i < FlagList.Length; ++i)
				{
					// The FlagIndex value is cast and used directly as a world-map id. Flags for
					// maps that are missing or hidden are still stored, but they are deactivated.
					int worldMapId = (int)FlagList[i].Name;
					_worldMapIdToFlagDictionary[worldMapId] = FlagList[i].Flag;
					WorldMap wm = UserService.GetWorldMap(worldMapId);
					if (wm == null || wm.IsHidden)
					{
						FlagList[i].Flag.gameObject.SetActive(false);
					}
				}

				_init = true;
			}
			
			UpdateElementList(idList);
			InitPlane();

			OfficePreparingPanel.gameObject.SetActive (false);

			UpdateKeyAmount ();
			UpdateTranslateText();
		}

		private void UpdateKeyAmount()
		{
			TextTotalKey.text = UserService.UserData.UserKey.ToString();

			// Rows for hidden maps return null and are not counted, but they still count toward
			// the total. For example, 5 rows with 2 keys earned display "2/5".
			int count = 0;
			for (int i = 0; i < _elementList.Count; ++i)
			{
				UserWorldMap uwm = _elementList[i].GetUserWorldMap();
				if (uwm != null && uwm.IsKeyEarned)
				{
					count++;
				}
			}
			TextClearCount.text = string.Format("{0}/{1}", count, _elementList.Count);
		}

		private void InitPlane()
		{
			if (_imgPlaneDictionary == null)
			{
				_imgPlaneDictionary = new Dictionary<int, WorldMapPlaneView>();
			}

			List<int> idList = UserService.AvailUserInvestorIdList;
			// Markers are only added, never removed, so investors that leave the list keep their
			// markers; any investor without one gets one.
			if (idList.Exists(id => !_imgPlaneDictionary.ContainsKey(id)))
			{
				for (int i = 0; i < idList.Count; ++i)
				{
					if (!_imgPlaneDictionary.ContainsKey(idList[i]))
					{
						GameObject go = GameObject.Instantiate(PlaneViewPrefab);
						go.transform.SetParent(ImageMap.transform);
						go.transform.localScale = Vector3.one;

						WorldMapPlaneView wmpv = go.GetComponent<WorldMapPlaneView>();
						_imgPlaneDictionary[idList[i]] = wmpv;
					}
				}
			}

			UpdatePlaneLocation();
		}

		/// <summary>
		/// Only investors in "Cooldown" move along a route. Any other action type parks the marker
		/// on the target map's flag with an empty dot trail.
		/// </summary>
		private void UpdatePlaneLocation()
		{
			UserInvestor comingInvestor = null;
			// Starts at float.MaxValue so that the first cooling-down investor always becomes the
			// candidate for the header.
			float comingInvestorMinTime = float.MaxValue;

			List<int> idList = UserService.AvailUserInvestorIdList;

			for (int i = 0; i < idList.Count; ++i)
			{
				UserInvestor theInvestor = UserService.GetUserInvestor(idList[i]);

				if (!_imgPlaneDictionary.ContainsKey(theInvestor.InvestorId))
				{
					continue;
				}

				WorldMapPlaneView wmpv = _imgPlaneDictionary[theInvestor.InvestorId];
				if (theInvestor.ActionType == "Cooldown")
				{
					if (theInvestor.ActionRemainTime < comingInvestorMinTime)
					{
						comingInvestor = theInvestor;
						comingInvestorMinTime = theInvestor.ActionRemainTime;
					}

					// Worked example: 30 seconds left of a 120-second cooldown gives 1 - 30/120 =
					// 0.75 of the trip done.
					float ratio = 1f - theInvestor.ActionRemainTime / theInvestor.OrgCoolDownTime;

					InvestorLocationData prevLocation = null;
					InvestorLocationData nextLocation = null;

					// Location ratios are scanned in list order. The first entry whose Ratio is at
					// least the progress becomes the next stop, and the entry before it is the
					// previous stop. If none qualifies, the marker keeps its last position.
					for (int j = 0; j < theInvestor.InvestorLocationDataList.Count; ++j)
					{
						if (theInvestor.InvestorLocationDataList[j].Ratio >= ratio)
						{
							nextLocation = theInvestor.InvestorLocationDataList[j];
							break;
						}
						prevLocation = theInvestor.InvestorLocationDataList[j];
					}

					if (nextLocation != null)
					{//If inverstor not finish travelling
						if (prevLocation == null)
						{//If investor just départ
							var nextImage = _worldMapIdToFlagDictionary[nextLocation.WorldMapId];
							wmpv.RectTransform.anchoredPosition = nextImage.rectTransform.anchoredPosition;
							wmpv.ImageDot.rectTransform.SetWidth(0);
						}
						else
						{//Travelling
							Image nextImage = _worldMapIdToFlagDictionary[nextLocation.WorldMapId];
							Image prevImage = _worldMapIdToFlagDictionary[prevLocation.WorldMapId];
							Vector2 dir = nextImage.rectTransform.anchoredPosition - prevImage.rectTransform.anchoredPosition;
							// Vector2.Angle returns an unsigned angle from left. It is negated
							// when the route points upward, so the plane tilts the matching way
							// about the z axis.
							float angle = Vector2.Angle(Vector2.left, dir);
							if (dir.y > 0f)
							{
								angle = -angle;
							}
							wmpv.RectTransform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);

							// Worked example: with a previous ratio of 0.5, a next ratio of 1.0
							// and a progress of 0.75, the factor is 0.5, which puts the plane
							// halfway between the two flags.
							float factor = (ratio - prevLocation.Ratio) / (nextLocation.Ratio - prevLocation.Ratio);
							dir = dir * factor;
							Vector2 offset = prevImage.rectTransform.anchoredPosition + dir;
							wmpv.RectTransform.anchoredPosition = offset;
							// The dot trail's width is the remaining distance from the plane to
							// the next flag.
							Vector2 dotDir = nextImage.rectTransform.anchoredPosition - offset;
							wmpv.ImageDot.rectTransform.SetWidth(dotDir.magnitude);
						}
					}
				}
				else
				{
					Image targetImage = _worldMapIdToFlagDictionary[theInvestor.TargetWorldMapId];
					wmpv.RectTransform.anchoredPosition = targetImage.rectTransform.anchoredPosition;
					wmpv.ImageDot.rectTransform.SetWidth(0);
				}
			}

			UpdateComingInvestor(comingInvestor);
		}

		/// <summary>
		/// A null investor hides the header. Otherwise the header shows the investor's icon, the
		/// translated destination and the remaining time.
		/// </summary>
		private void UpdateComingInvestor(UserInvestor ui)
		{
			if (ui == null)
			{
				ImageHeader.gameObject.SetActive(false);
			}
			else
			{
				ImageHeader.gameObject.SetActive(true);
				ImageInvestorHead.sprite = ViewManager.MapAtlas.GetSprite(ui.DisplayIconStr);
				WorldMap wm = UserService.GetWorldMap(ui.TargetWorldMapId);
				TextDestinationPlace.text = UserService.GetTranslatedNewMessage(wm.LocationName);
				TextRemainTime.text = Converters.UnitTimerText((int)ui.ActionRemainTime, true, 2);
			}
		}

		/// <summary>
		/// Runs the marker placement on every Update call, so positions and the header countdown
		/// follow the ticking cooldowns.
		/// </summary>
		private void Update()
		{
			UpdatePlaneLocation();
		}

		private void UpdateElementList(List<int> idList)
		{
			for (int i = 0, length = idList.Count; i < length; ++i)
			{
				_elementList[i].name = "WorldMapElementView" + idList[i];
				// Every row receives the same callback, so all clicks are handled in
				// ElementViewCallback.
				_elementList[i].Init(UserService.GetUserWorldMap(idList[i]), ElementViewCallback);
			}
		}

		/// <summary>
		/// Unlock and travel check for a row and a map, change the map, and close this panel.
		/// </summary>
		private void ElementViewCallback(WorldMapElementView wmev, int clickedBtnIndex)
		{
			if (clickedBtnIndex == WorldMapElementView.BtnUnlockIndex)
			{
				if (wmev != null && wmev.GetUserWorldMap() != null)
				{
					UserService.UnlockWorldMap(wmev.GetUserWorldMap());
					this.TapjoyManager.LogUnlockWorldMapEvent(wmev.GetUserWorldMap().WorldMap.Location);

					ViewManager.ChangeWorldMap();
					OnCloseBtnClick();

                    //If Btn Guid is done and "Japan start dialog" is not, check the start tutorial
                    if (UserService.IsTutorialFinished("WorldMapButton") && !UserService.IsTutorialFinished("JapanStartDialog"))
                    {
                        if (wmev.GetUserWorldMap().WorldMapId == (int)WorldMapView.FlagIndex.Japan)
                        {
                            UserService.CheckStartTutorial("JapanStartDialog");
                        }
                    }

                    if (UserService.IsTutorialFinished("WorldMapButton") && !UserService.IsTutorialFinished("SpookyStartDialog"))
                    {
                        if (wmev.GetUserWorldMap().WorldMapId == (int)WorldMapView.FlagIndex.Spooky)
                        {
                            UserService.CheckStartTutorial("SpookyStartDialog");
                        }
                    }

                    if (UserService.IsTutorialFinished("WorldMapButton") && !UserService.IsTutorialFinished("EnglandStartDialog"))
                    {
                        if (wmev.GetUserWorldMap().WorldMapId == (int)WorldMapView.FlagIndex.England)
                        {
                            UserService.CheckStartTutorial("EnglandStartDialog");
                        }
                    }
				}
			}
			else if (clickedBtnIndex == WorldMapElementView.BtnTravelIndex)
			{
				if (wmev != null && wmev.GetUserWorldMap() != null)
				{
					UserService.TravelToNewMap(wmev.GetUserWorldMap(), true);
					ViewManager.ChangeWorldMap();
					OnCloseBtnClick();
				}
			}
			else if (clickedBtnIndex == WorldMapElementView.BtnLockedIndex)
			{// not enough key
				// The "Locked" requirement opens the preparing panel. Any other locked state means
				// there are not enough keys, so a translated alert is shown instead.
				if (wmev.GetUserWorldMap().WorldMap.UnlockRequirement == "Locked")
				{
					OfficePreparingPanel.gameObject.SetActive (true);//alert info
				}
				else
				{
					ViewManager.AlertPanelView.Show (true);
					ViewManager.AlertPanelView.Init (UserService.GetTranslatedNewMessage ("UI_WorldInfo_NotEnoughKey"), null);//alert info	
				}
			}
		}

		/// <summary>
		/// If the preparing panel is open, the first press closes only that panel. A second press
		/// closes the whole view.
		/// </summary>
		public void OnCloseBtnClick()
		{
			SoundManager.PlayButtonGeneral();

			if (OfficePreparingPanel.gameObject.activeSelf)
			{
				OfficePreparingPanel.gameObject.SetActive (false);
				return;
			}
			else
			{
				Close(true);
			}
		}

		public override void Close(bool transition = true)
		{
			base.Close(transition);
		}


		/// <summary>
		/// Serializable so each flag image can be paired with its FlagIndex in Unity's inspector.
		/// </summary>
		[System.Serializable]
		public class FlagObject
		{	
			public FlagIndex Name;
			public Image Flag;
		}

		/// <summary>
		/// These values double as world-map ids for the flag lookup and the tutorial checks.
		/// </summary>
		public enum FlagIndex
		{
			Us = 1,
			Japan = 2,
			Spooky = 3,
			Egypt = 4,
			England = 5
		}
	}
}
