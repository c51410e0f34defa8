/*
 * Holds a world-map plane marker's plane and dot images, and caches its RectTransform the first
 * time it is read.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMapPlaneView : MonoBehaviour 
{
	public UnityEngine.UI.Image ImagePlane;
	public UnityEngine.UI.Image ImageDot;

	private RectTransform _rect;

	public RectTransform RectTransform
	{
		get
		{
			if (_rect == null)
			{
				_rect = gameObject.GetComponent<RectTransform>();
			}

			return _rect;
		}
	}
}
