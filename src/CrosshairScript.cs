/*
 * Places four crosshair corner objects on a square whose half-side is the screen size of
 * Settings.largeCliche degrees; the angle is read once in Start and the size is recomputed every
 * frame.
 */
using UnityEngine;

public class CrosshairScript : MonoBehaviour {

  public Transform[] crosshairEdges;
  public float distanceMultiplier = 1;

	// Use this for initialization
	void Start () {
    distanceMultiplier = Settings.largeCliche;
	}
	
	// Update is called once per frame
	void Update () {
    float step = Settings.UnitsPerDegree(distanceMultiplier);
    // Corners 0 to 3 go top-left, top-right, bottom-left, bottom-right.
    crosshairEdges[0].localPosition = new Vector3(-step, step, 0);
    crosshairEdges[1].localPosition = new Vector3(step, step, 0);
    crosshairEdges[2].localPosition = new Vector3(-step, -step, 0);
    crosshairEdges[3].localPosition = new Vector3(step, -step, 0);
  }
}
