/*
 * Drives the menu scene. It loads persisted display settings into the static Settings class and
 * the input fields, then loads the patient list from the CSV. When returning from an exam with a
 * result in CurrentPatientData, it appends that patient and saves the file. Rows for patients
 * matching the search text are built from a prefab, and clicking a row selects the index used to
 * prefill, start an exam for, or delete that patient. StartExam copies the form into
 * CurrentPatientData before loading the exam scene. Settings turns the stored values into world
 * units per degree of visual angle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;

public class MenuController : MonoBehaviour
{
  public GameObject DatabasePanel;
  public GameObject SettingsPanel;

  public GameObject SettingsWarningPanel;

  public List<patient> patients = new List<patient>();

  public CSV csvScript;
  public InputField searchText;

  public GameObject rowPrefab;
  public GameObject rowContainer;

  public GameObject seOverlay;
  public InputField sePatientNameInput;
  public InputField sePatientIDInput;
  public Toggle seEyeOS;
  public Toggle seEyeOD;

  public Text currentPatientText;
  public Button startExamButton;
  public Button deletePatientButton;

  public Slider timeMultiplierSlider;
  public Text timeMultiplierText;

  public InputField resolutionXInput;
  public InputField resolutionYInput;
  public Text autoResolutionText;
  public InputField diagonalInput;
  public InputField distanceInput;

  public Toggle largeCliche;

  public GameObject settingsSavedText;

  /// <summary>
  /// A value of -1 means no selection, and ShowExamWindow then clears the form; the index points
  /// into patients, not rows, because filtering skips entries.
  /// </summary>
  int currentPatientIndex = -1;
  List<GameObject> rows = new List<GameObject>();

  // Use this for initialization
  void Start()
  {
    LoadSettings();
    // The slider holds the value times 1000, which SetLineTime labels in ms; e.g. a stored 0.5
    // sets the slider to 500.
    timeMultiplierSlider.value = Settings.lineTimeMultiplier * 1000;
    SettingsWarningPanel.SetActive(true);

    csvScript.LoadFile(out patients);
    // A non-null result means an exam has just finished; the static fields keep their values
    // across scene loads.
    if (CurrentPatientData.result != null)
    {
      AddCurrentPatient();
      csvScript.SaveFile(patients);
    }
    BuildPatientList("");

  }

  public void OpenPanel(int panel)
  {
    if (panel == 1)
    {
      DatabasePanel.SetActive(true);
      SettingsPanel.SetActive(false);
    }
    if (panel == 2)
    {
      DatabasePanel.SetActive(false);
      SettingsPanel.SetActive(true);
    }
  }

  public void Exit()
  {
    Application.Quit();
  }

  void AddCurrentPatient()
  {
    patients.Add(new patient(CurrentPatientData.name, CurrentPatientData.id, CurrentPatientData.date, CurrentPatientData.eye, CurrentPatientData.result));
  }

  void BuildPatientList(string searchString)
  {
    for (int i = 0; i < patients.Count; i++)
    {
      // Name matching ignores case while id matching is case-sensitive; an empty search string
      // matches every patient.
      if (patients[i].name.IndexOf(searchString, System.StringComparison.OrdinalIgnoreCase) >= 0 || patients[i].id.Contains(searchString))
      {
        GameObject row = Instantiate(rowPrefab, rowContainer.transform);
        PatientRow script = row.GetComponent<PatientRow>();
        rows.Add(row);
        row.name = "Patient" + i;
        script.patient.text = patients[i].name;
        script.id.text = patients[i].id;
        script.date.text = patients[i].date;
        script.eye.text = patients[i].eye;
        script.result.text = patients[i].result;
        // Copying i gives each lambda its own index; capturing the for-loop variable directly
        // would give every row the value it holds after the loop.
        int tempIndex = i;
        row.GetComponent<Button>().onClick.AddListener(() => { SetCurrentPatient(tempIndex); });
      }
    }
  }

  void ClearPatientList()
  {
    for (int i = 0; i < rows.Count; i++)
    {
      Destroy(rows[i]);
    }

    rows.Clear();
  }

  public void Search()
  {
    ClearPatientList();
    BuildPatientList(searchText.text);
  }

  public void SetCurrentPatient(int index)
  {
    currentPatientIndex = index;
    currentPatientText.text = patients[index].name;
    startExamButton.interactable = true;
    deletePatientButton.interactable = true;
  }

  public void DeleteCurrentPatient()
  {
    // This needs a prior selection. The list and file are rewritten, then the rows are rebuilt so
    // that row indexes match the shifted list.
    patients.RemoveAt(currentPatientIndex);
    csvScript.SaveFile(patients);
    startExamButton.interactable = false;
    deletePatientButton.interactable = false;
    Search();
  }

  public void ShowExamWindow(bool createNew)
  {
    seOverlay.SetActive(true);
    if (currentPatientIndex == -1 || createNew)
    {
      sePatientNameInput.text = "";
      sePatientIDInput.text = "";
      return;
    }
    else
    {
      sePatientNameInput.text = patients[currentPatientIndex].name;
      sePatientIDInput.text = patients[currentPatientIndex].id;
    }
  }

  public void SetEye(int eye)
  {

  }

  public void SetLineTime(float timeMultiplier)
  {
    // Example: slider 500 stores 0.5, and DotsScript then advances its fade curve one unit every
    // 0.5 s.
    Settings.lineTimeMultiplier = timeMultiplier / 1000;
    timeMultiplierText.text = timeMultiplier.ToString() + " мс";
  }

  public void StartExam()
  {
    CurrentPatientData.name = sePatientNameInput.text;
    CurrentPatientData.id = sePatientIDInput.text;
    CurrentPatientData.eye = seEyeOS.isOn ? "OS" : "OD";
    // The date is stored as text in the current culture's short format.
    CurrentPatientData.date = DateTime.Today.ToShortDateString();
    SceneManager.LoadScene("MainScene");
  }

  void LoadSettings()
  {
    autoResolutionText.text = "Определено автоматически: " + Screen.currentResolution.width + " x " + Screen.currentResolution.height + " пикселей (значение может не совпадать с фактическим)";
    if (PlayerPrefs.HasKey("ResolutionX"))
    {
      Settings.resolutionX = PlayerPrefs.GetInt("ResolutionX");
      resolutionXInput.text = Settings.resolutionX.ToString();
    }
    if (PlayerPrefs.HasKey("ResolutionY"))
    {
      Settings.resolutionY = PlayerPrefs.GetInt("ResolutionY");
      resolutionYInput.text = Settings.resolutionY.ToString();
    }
    if (PlayerPrefs.HasKey("ScreenDiagonal"))
    {
      Settings.screenDiagonal = PlayerPrefs.GetFloat("ScreenDiagonal");
      diagonalInput.text = Settings.screenDiagonal.ToString();
    }
    if (PlayerPrefs.HasKey("ViewerDistance"))
    {
      Settings.viewerDistance = PlayerPrefs.GetFloat("ViewerDistance");
      distanceInput.text = Settings.viewerDistance.ToString();
    }
    if (PlayerPrefs.HasKey("LargeCliche"))
    {
      Settings.largeCliche = PlayerPrefs.GetInt("LargeCliche");
      // A stored 2 maps to a checked toggle and 1 to unchecked, matching SaveSettings.
      largeCliche.isOn = Settings.largeCliche != 1;
    }
  }

  public void ChangedSettings()
  {
  }

  public void SaveSettings()
  {
    // TryParse writes into Settings even on failure, setting the field to zero, but only a
    // successful parse is persisted.
    if (Int32.TryParse(resolutionXInput.text, out Settings.resolutionX))
    {
      PlayerPrefs.SetInt("ResolutionX", Settings.resolutionX);
    }
    if (Int32.TryParse(resolutionYInput.text, out Settings.resolutionY))
    {
      PlayerPrefs.SetInt("ResolutionY", Settings.resolutionY);
    }
    if (float.TryParse(diagonalInput.text, out Settings.screenDiagonal))
    {
      PlayerPrefs.SetFloat("ScreenDiagonal", Settings.screenDiagonal);
    }
    if (float.TryParse(distanceInput.text, out Settings.viewerDistance))
    {
      PlayerPrefs.SetFloat("ViewerDistance", Settings.viewerDistance);
    }
    if (largeCliche.isOn)
    {
      PlayerPrefs.SetInt("LargeCliche", 2);
      Settings.largeCliche = 2;
    }
    else
    {
      PlayerPrefs.SetInt("LargeCliche", 1);
      Settings.largeCliche = 1;
    }
    PlayerPrefs.Save();
    settingsSavedText.SetActive(true);
  }
}

/// <summary>
/// These values are shared across scenes; the defaults of 1 make DPCM return -1 until a real
/// resolution and diagonal are loaded.
/// </summary>
public static class Settings
{
  public static int resolutionX = 1;
  public static int resolutionY = 1;
  public static float screenDiagonal = 1;
  public static float viewerDistance = 1;
  public static float lineTimeMultiplier = 1;
  public static int largeCliche = 1;

  public static float DPCM()
  {
    // Any value of 1 or less yields -1, which makes UnitsPerDegree negative.
    if(resolutionX <= 1 || resolutionY <=1 || screenDiagonal <= 1) { return -1; }
    // The pixel diagonal over inches gives DPI, and dividing by 2.54 gives pixels per cm; e.g.
    // 1920x1080 at 22 gives about 100 DPI, or 39.4 px/cm.
    return Mathf.Sqrt(resolutionX * resolutionX + resolutionY * resolutionY) / screenDiagonal / 2.54f;
  }

  public static float UnitsPerDegree(float angle)
  {
    float pixelsPerUnit = Screen.height / 2f / Camera.main.orthographicSize;
    // The angle's span on screen at viewerDistance, in cm, is converted to pixels and then to
    // world units; e.g. 60 cm, 1°, 39.4 px/cm and 100 px per unit give about 0.41 units.
    return viewerDistance * Mathf.Tan(angle * Mathf.PI / 180) * DPCM() / pixelsPerUnit;
  }
}
