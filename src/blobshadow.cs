/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class blobshadow : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update()
	{

	}
}
