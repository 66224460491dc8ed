/*
 * Runs a two-axis threshold search. Lines of dots alternate between vertical and horizontal, each
 * at a random spacing within that axis's current limits, and each answer narrows the limits of the
 * axis just shown. Left arrow answers true and raises the lower limit, right arrow answers false
 * and lowers the upper limit, and space restarts the fade. Once both ranges are narrower than
 * 0.03, the midpoints are shown and stored in CurrentPatientData.result for the menu scene to
 * save, and keyboard input stops.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Globalization;

public class ExamController : MonoBehaviour {

  public DotsScript dotsScript;

  bool isCurrentLineVertical = true;

  public Vector2 vLimits;
  public Vector2 hLimits;
  public float currentDotDistance;

  bool isTestRunning = true;

  public GameObject endWindow;
  public Text vResultText;
  public Text hResultText;

  public Text debugText;

  // Use this for initialization
  void Start () {
    vLimits = new Vector2(0.2f, 2f);
    hLimits = new Vector2(0.2f, 2f);
    // The first line is vertical, matching the initial value of isCurrentLineVertical.
    currentDotDistance = Random.Range(vLimits.x, vLimits.y);
    dotsScript.CreateLine(currentDotDistance, true);
    debugText.text = "Пределы: " + vLimits.x + " ; " + vLimits.y + " , Угол: " + currentDotDistance;
  }

  public void RecieveAnsver(bool abberations)
  {
    if (isCurrentLineVertical)
    {
      if (abberations)
      {
        vLimits.x = currentDotDistance;
      }
      else
      {
        vLimits.y = currentDotDistance;
      }
      currentDotDistance = Random.Range(hLimits.x, hLimits.y);
      dotsScript.CreateLine(currentDotDistance, false);
      isCurrentLineVertical = false;
    }
    else
    {
      if (abberations)
      {
        hLimits.x = currentDotDistance;
      }
      else
      {
        hLimits.y = currentDotDistance;
      }
      currentDotDistance = Random.Range(vLimits.x, vLimits.y);
      dotsScript.CreateLine(currentDotDistance, true);
      isCurrentLineVertical = true;
    }
    // This is checked after every answer, so the test ends only when both axes have converged;
    // e.g. limits [0.50, 0.52] and [0.80, 0.82] give the results 0.51 and 0.81.
    if (vLimits.y - vLimits.x < 0.03 && hLimits.y - hLimits.x < 0.03)
    {
      isTestRunning = false;
      endWindow.SetActive(true);
      float middleV = Mathf.Lerp(vLimits.x, vLimits.y, 0.5f);
      // Invariant culture keeps the decimal separator a dot, so the result saved to the
      // comma-separated file carries no comma.
      vResultText.text += middleV.ToString("0.00", CultureInfo.InvariantCulture);
      float middleH = Mathf.Lerp(hLimits.x, hLimits.y, 0.5f);
      hResultText.text += middleH.ToString("0.00", CultureInfo.InvariantCulture);
      CurrentPatientData.result = middleV.ToString("0.00", CultureInfo.InvariantCulture) + " " + middleH.ToString("0.00", CultureInfo.InvariantCulture);
    }

    debugText.text = "Пределы вертикальные [" + vLimits.x.ToString("0.00") + " ; " + vLimits.y.ToString("0.00") + "] \n\r";
    debugText.text += "Пределы горизонтальные [" + hLimits.x.ToString("0.00") + " ; " + hLimits.y.ToString("0.00") + "]";
  }

  public void BackToMenu()
  {
    SceneManager.LoadScene("Menu");
  }


  // Update is called once per frame
  void Update () {
    if (isTestRunning)
    {
      if (Input.GetKeyDown(KeyCode.LeftArrow))
      {
        RecieveAnsver(true);
      }
      if (Input.GetKeyDown(KeyCode.RightArrow))
      {
        RecieveAnsver(false);
      }
      if (Input.GetKeyDown(KeyCode.Space))
      {
        dotsScript.Reshow();
      }
    }
  }
}
