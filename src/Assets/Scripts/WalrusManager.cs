/*
 * Loads four walrus paths as point arrays into openPaths, at indexes 0 to 3, for other scripts to
 * read through the static instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class WalrusManager : MonoBehaviour {
	public static WalrusManager instance;
	public List<Vector3[]> openPaths;

	void Awake() {
		instance = this;
		// Every path component is enabled before the name lookups below.
		iTweenPath[] paths = gameObject.GetComponents<iTweenPath>();
		foreach(iTweenPath path in paths) {
			path.enabled = true;
		}
		openPaths = new List<Vector3[]>();
		openPaths.Add(iTweenPath.GetPath("WalrusPath0"));
		openPaths.Add(iTweenPath.GetPath("WalrusPath1"));
		openPaths.Add(iTweenPath.GetPath("WalrusPath2"));
		openPaths.Add(iTweenPath.GetPath("WalrusPath3"));
	}
}
