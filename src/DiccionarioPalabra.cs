/*
 * Holds a language, category number, alphabet string and a word list split from comma-separated
 * text, read and changed through getters and setters.
 */
using UnityEngine;

public class DiccionarioPalabra{
	//Idioma
	private string lang;
	//Categoria
	private int catID;
	//Alfabeto
    private string alphabet;
	//Cadena de palabras
	private string[] word;
	public DiccionarioPalabra (string idiom, int cat, string cad_pal, string alph) {
		lang = idiom;
		catID = cat;
		char[] delimitador = {','};
		// Split keeps spaces and empty entries: "sol, mar" gives "sol" and " mar".
		word = cad_pal.Split(delimitador);
		alphabet = alph;
	}
	void Update(){
		
	}

	//	GETTERS
	public string getLanguage(){
		return lang;
	}
	public int getSize(){
		return word.Length;
	}
	public int getCatID(){
		return catID;
	}
	public string getWord(int a){
		// Indexes outside 0 to getSize()-1 throw IndexOutOfRangeException.
		return word[a];
	}
	public string getAlphabet(){
		return alphabet;
	}

	//	SETTERS
	public void setLanguage(string idiom){
		lang = idiom;
	}
	public void setCatID(int cat){
		catID = cat;
	}
	public void setWord(string pal, int a){
		// Replaces in place; the list length stays fixed after construction.
		word[a] = pal;
	}
	public void setAlphabet(string a){
		alphabet = a;
	}
}
