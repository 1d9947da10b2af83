/*
 * Sets one credits row to the given line of text.
 */
using UnityEngine;

public class CreditsListItem : MonoBehaviour {

	public TextMesh lineMesh;

	public void init(string line){
		lineMesh.text = line;
	}

}
