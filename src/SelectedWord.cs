/*
 * Wraps this object's Text; value is null until Start, so setWord cannot run before it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedWord : MonoBehaviour
{
	private Text value;

	void Start () {
		
		value = GetComponent<Text> ();
		value.text = string.Empty;
	}
	
	public void setWord(string val)
	{
		value.text = val;
	}
	
	public string getWord()
	{
		return value.text;
	}
}
