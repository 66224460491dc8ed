/*
 * Builds a row of dot copies spaced a given visual angle apart and fades their alpha along
 * opacityCurve. CreateLine replaces any previous dots and resets the shared lifetime counter,
 * Update advances that counter scaled by Settings.lineTimeMultiplier and applies the curve to
 * every dot, and Reshow restarts the fade.
 */
using UnityEngine;

public class DotsScript : MonoBehaviour {

  public float lineLenght = 10;
  public GameObject centerDot;
  GameObject[] dots;

  float lifetime;
  public AnimationCurve opacityCurve;

	// Use this for initialization
	void Start () {
	}

  public void CreateLine(float angleBetweenDots, bool vertical)
  {
    lifetime = 0;
    if (dots != null)
    {
      for (int i = 0; i < dots.Length; i++)
      {
        Destroy(dots[i]);
      }
    }
    // Max clamps the count to zero when UnitsPerDegree is negative, as it is whenever
    // Settings.DPCM returns -1; e.g. lineLenght 10 at 0.5 units per step gives 20 dots.
    int numberOfDots = Mathf.Max(0, Mathf.FloorToInt(lineLenght / Settings.UnitsPerDegree(angleBetweenDots)));
    dots = new GameObject[numberOfDots];
    for (int i = 0; i < numberOfDots; i++)
    {
      dots[i] = Instantiate(centerDot, gameObject.transform);
      if (vertical)
      {
        // The first half steps outward from one step past the centre, the second half starts at
        // the centre and goes the other way; with 4 dots the offsets are +1, +2, 0, -1 steps.
        if (i < numberOfDots / 2)
        {
          dots[i].transform.localPosition = new Vector3(0, (i + 1) * Settings.UnitsPerDegree(angleBetweenDots), 0);
        }
        else
        {
          dots[i].transform.localPosition = new Vector3(0, -1 * (i - numberOfDots / 2) * Settings.UnitsPerDegree(angleBetweenDots), 0);
        }
      }
      else
      {
        if (i < numberOfDots / 2)
        {
          dots[i].transform.localPosition = new Vector3((i + 1) * Settings.UnitsPerDegree(angleBetweenDots), 0, 0);
        }
        else
        {
          dots[i].transform.localPosition = new Vector3(-1 * (i - numberOfDots / 2) * Settings.UnitsPerDegree(angleBetweenDots), 0, 0);
        }
      }
      dots[i].name = "Dot " + i;
    }
  }

  void Update()
  {
    lifetime += Time.deltaTime / Settings.lineTimeMultiplier;
    if (dots != null)
    {
      foreach (GameObject dot in dots)
      {
        if (dot != null)
        {
          var sr = dot.GetComponent<SpriteRenderer>();
          sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, opacityCurve.Evaluate(lifetime));
        }
      }
    }
  }

  public void Reshow()
  {
    lifetime = 0;
  }

}
