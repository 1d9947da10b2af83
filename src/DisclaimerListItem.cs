/*
 * Sets one disclaimer row to the given line of text.
 */
using UnityEngine;

public class DisclaimerListItem : MonoBehaviour {

	public TextMesh lineMesh;
	
	public void init(string line){
		lineMesh.text = line;
	}
}
