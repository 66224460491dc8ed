/*
 * Every frame converts the current screen resolution, a diagonal in inches and an eye distance in
 * cm into world units per degree of visual angle, shows the DPI, and stacks the assigned dot
 * transforms upward from the origin one unitsPerDegree apart.
 */
using UnityEngine;
using UnityEngine.UI;

public class DotsSettings : MonoBehaviour {

  public Text resolutionText;
  Resolution resolution;

  float dpi;
  float pixelsPerDegree;

  public float angle = 1.0f;
  public float displayDiagonal = 22f;
  public float eyeDistance = 40;

  [HideInInspector]
  public float unitsPerDegree;

  public Transform[] dotsTransforms;

  // Use this for initialization
  void Start()
  {
    DisplayScan();
    Debug.Log(Settings.UnitsPerDegree(1));
  }

  // Update is called once per frame
  void Update () {
    DisplayScan();

    DebugMoveDots();
  }

  void DisplayScan()
  {
    resolution = Screen.currentResolution;

    //DPIMath
    float sqDiagonal = Mathf.Sqrt(resolution.width * resolution.width + resolution.height * resolution.height);
    dpi = sqDiagonal / displayDiagonal;
    float dpcm = dpi / 2.54f;//cm-to-in

    // This is the screen length the angle spans at eyeDistance, in pixels; e.g. 40 cm at 1° spans
    // about 0.70 cm.
    pixelsPerDegree = eyeDistance * Mathf.Tan(angle * Mathf.PI / 180) * dpcm;

    resolutionText.text = dpi.ToString();

    // An orthographic camera shows 2 × orthographicSize units across Screen.height pixels.
    float pixelsPerUnit = Screen.height / 2f / Camera.main.orthographicSize;
    unitsPerDegree = pixelsPerDegree / pixelsPerUnit;
  }

  void DebugMoveDots()
  {
    int i = 0;
    if (dotsTransforms[0] == null) return;
    foreach (Transform dot in dotsTransforms)
    {
      dot.position = new Vector3(0, i * unitsPerDegree, 0);
      i++;
    }
  }

}
