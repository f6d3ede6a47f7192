using UnityEngine;
using System;

public class DisplayLanguages{

	private string[] variables;
	/// <summary>
	/// Expects a list of "key:value" entries separated by ';'.
	/// </summary>
	public DisplayLanguages(string listAux){
		char[] sep = { ';' };
		variables = new string[listAux.Split (sep).Length];
		variables = listAux.Split (sep);
	}

	public string getValorVarLanguage(string name){
		char[] sep = { ':' };
		string[] parts = new string[2];

		for (int i = 0; i < variables.Length; i++){
			parts = variables[i].Split(sep);
			if (parts[0].CompareTo(name) == 0){
				return parts[1];
			}
		}
		// Returned when no entry's key matches the name exactly.
		return "No valor";
	}

	public void setValorVarLanguage(string name, string valor){
	}
}
