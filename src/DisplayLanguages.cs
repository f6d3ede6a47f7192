/*
 * Splits a semicolon-separated string into name:value entries and looks up a value by exact name,
 * returning "No valor" when no entry matches.
 */
using UnityEngine;
using System;

public class DisplayLanguages{

	private string[] variables;
	public DisplayLanguages(string listAux){
		char[] sep = { ';' };
		variables = listAux.Split (sep);
	}

	public string getValorVarLanguage(string name){
		char[] sep = { ':' };
		for (int i = 0; i < variables.Length; i++){
			string[] parts = variables[i].Split(sep);
			if (parts[0].CompareTo(name) == 0){
				return parts[1];
			}
		}
		return "No valor";
	}

	public void setValorVarLanguage(string name, string valor){
	}
}
