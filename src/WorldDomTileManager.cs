/*
 * Wraps a tile object. init caches its GameObject and WorldDomTile and starts it inactive, and
 * setAlive keeps the flag and the active state in step.
 */
using UnityEngine;

public class WorldDomTileManager : MonoBehaviour {
	private GameObject _gameObject;
	private WorldDomTile _tile;
	private bool _isAlive = false;
	
	public void init() {
		_gameObject = gameObject;
		_tile = gameObject.GetComponent<WorldDomTile>();
		
		setAlive(false);
	}
	
	public void setAlive(bool alive) {
		_isAlive = alive;
		_gameObject.SetActive(alive);
	}
	
	public WorldDomTile tile {
		get {
			return _tile;	
		}
	}
	
	public bool isAlive {
		get {
			return _isAlive;	
		}
	}
}
