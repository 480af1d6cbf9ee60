/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

namespace LocalPosterWall{
public class SmbListHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
  
    }
	
	// Update is called once per frame
	void Update () {

	}
}
}
