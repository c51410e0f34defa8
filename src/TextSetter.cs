/*
 * Exposes one UI Text field, assigned in the inspector, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextSetter : MonoBehaviour
{
	public Text TranslateText;
}
