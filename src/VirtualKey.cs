/*
 * Appends given strings to the linked input field's text or removes its last character, with
 * Backspace doing nothing when the text is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class VirtualKey : MonoBehaviour {

	public InputField inputArea;

	public void EnterLetter(string letter)
	{
		inputArea.text = inputArea.text + letter;
	}
	public void Backspace()
	{
		if (inputArea.text.Length > 0)
		{
			inputArea.text = inputArea.text.Remove(inputArea.text.Length - 1, 1);
		}
	}
}
