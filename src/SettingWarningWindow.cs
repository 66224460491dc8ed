using UnityEngine;
using UnityEngine.UI;

public class SettingWarningWindow : MonoBehaviour {

	// Use this for initialization
	void Start () {
    // The warning hides itself once all four display settings are saved. LargeCliche is not
    // required.
    if (PlayerPrefs.HasKey("ResolutionX") && PlayerPrefs.HasKey("ResolutionY") && PlayerPrefs.HasKey("ScreenDiagonal") && PlayerPrefs.HasKey("ViewerDistance"))
    {
      gameObject.SetActive(false);
    }
  }
	
	// Update is called once per frame
	void Update () {
		
	}
}
