/*
 * Convert parses the input field as an int, which throws FormatException on non-numeric text, and
 * renders it under canvasParent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UINumberTest : MonoBehaviour
{
	public UINumbers numberDisplayer;

	public InputField numberField;

	public RectTransform canvasParent;

	public void Convert()
	{
		this.numberDisplayer.DisplayNumbers(int.Parse(this.numberField.text), this.canvasParent);
	}
}
