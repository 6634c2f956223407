/*
 * Holds UI toolkit, text, button and layout references, with no behaviour.
 */
using UnityEngine;

public class SigninIntro : MonoBehaviour
{
	public UIToolkit buttonToolkit;
	public UIToolkit textToolkit;

	UIText text;

	UITextInstance[] signinText;
	UIButton[] signinButton;

	UIHorizontalLayout layout;
}
