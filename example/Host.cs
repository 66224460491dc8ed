// The host: it does the Unity player's part for the scenes "Menu", "MainScene" and "DotsSettings", which are not written.
// It builds each scene's objects in code, runs the stand-in's frames and turns typed lines into clicks, typing and keys.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Host
{
  /// <summary>
  /// Builds the scene named by the first argument, or Menu, and prints its first screen. It then
  /// runs one step per input line until Application.Quit sets Player.quit or input ends.
  /// </summary>
  public static void Main(string[] args)
  {
    Start(args.Length > 0 ? args[0] : "Menu");
    Console.Write(Step(""));
    string line;
    while (!Player.quit && (line = Console.ReadLine()) != null)
    {
      Console.Write(Step(line));
    }
  }

  /// <summary>
  /// Registers a builder under each scene name SceneManager.LoadScene may ask for and fixes the
  /// screen at 1920 x 1080. Player.Start then loads saved prefs and builds the first scene, so this
  /// must run before any Step.
  /// </summary>
  public static void Start(string scene)
  {
    Player.scenes["Menu"] = Menu;
    Player.scenes["MainScene"] = MainScene;
    Player.scenes["DotsSettings"] = Calibration;
    Screen.currentResolution = new Resolution { width = 1920, height = 1080 };
    Screen.height = 1080;
    Player.Start(scene);
  }

  // One typed action, then a frame (and the next one, when the frame loaded a scene); gives back what the screen shows.
  public static string Step(string line)
  {
    string said = "";
    try
    {
      // Splitting into at most three parts keeps spaces in typed text: "type sePatientNameInput
      // Петров Пётр" gives the field the whole name.
      Act(line.Split(' ', 3));
    }
    catch (Exception e)
    {
      // A failed action is reported above the screen, and the frame still runs.
      said = line + ": " + e.Message + "\n";
    }
    // A frame that loads a scene ends with the new objects built but not started, so a second
    // frame runs their Start and Update before the screen is read.
    if (Player.Frame())
    {
      Player.Frame();
    }
    return said + Show();
  }

  static void Act(string[] words)
  {
    switch (words[0])
    {
      case "":
        break;
      case "key":
        // The key counts as pressed for Input.GetKeyDown in the next frame only, because Frame
        // clears the set afterwards; an unknown key name throws and Step reports it.
        Player.pressed.Add(Enum.Parse<KeyCode>(words[1]));
        break;
      case "click":
        Target(words).GetComponent<Button>().Click();
        break;
      case "type":
        // Typing with nothing after the name empties the field.
        Target(words).GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
        break;
      case "toggle":
        Toggle toggle = Target(words).GetComponent<Toggle>();
        toggle.isOn = !toggle.isOn;
        break;
      case "slide":
        Target(words).GetComponent<Slider>().value = float.Parse(words[2]);
        break;
      default:
        throw new ArgumentException("unknown action");
    }
  }

  static GameObject Target(string[] words)
  {
    // Find sees only active objects, so controls on a hidden panel cannot be targeted until the
    // panel is shown.
    GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
    if (target == null)
    {
      throw new ArgumentException("nothing of that name is shown");
    }
    return target;
  }

  static string Show()
  {
    var screen = new StringBuilder("---\n");
    // Objects are walked from each root down, every child after its parent, and indented two
    // spaces per ancestor. An object gets one line for each component with a readable value, so a
    // Text and a Button on one object give two lines.
    foreach (GameObject g in Player.All().Where(g => g.activeInHierarchy))
    {
      string indent = "";
      for (Transform p = g.transform.parent; p != null; p = p.parent)
      {
        indent += "  ";
      }
      foreach (Component c in g.components)
      {
        string value = c is Text text ? text.text : c is InputField input ? "[" + input.text + "]" : c is Toggle toggle ? (toggle.isOn ? "on" : "off")
          : c is Slider slider ? slider.value.ToString() : c is Button button ? (button.interactable ? "button" : "button, off") : null;
        if (value != null)
        {
          screen.Append(indent + g.name + ": " + value + "\n");
        }
      }
    }
    // The first two dots give the direction and gap. For an offset of (0, -0.25), x is zero, so
    // the line reads vertical, spacing 0.2500. Opacity is the first dot's alone.
    var dots = Player.All().Where(g => g.name.StartsWith("Dot ")).ToList();
    if (dots.Count > 1)
    {
      Vector3 step = dots[1].transform.localPosition - dots[0].transform.localPosition;
      screen.Append($"dots: {dots.Count} {(step.x == 0 ? "vertical" : "horizontal")}, spacing {Math.Abs(step.x + step.y):0.0000}, opacity {dots[0].GetComponent<SpriteRenderer>().color.a:0.00}\n");
    }
    // Only the first CrosshairScript found is printed, with one x y pair per edge.
    CrosshairScript crosshair = Player.All().Select(g => g.GetComponent<CrosshairScript>()).FirstOrDefault(c => c != null);
    if (crosshair != null)
    {
      screen.Append("crosshair: " + string.Join("; ", crosshair.crosshairEdges.Select(e => $"{e.localPosition.x:0.0000} {e.localPosition.y:0.0000}")) + "\n");
    }
    return screen.ToString();
  }

  static void Menu()
  {
    // Fill makes a root object for each public GameObject or component field of the
    // MenuController. Place then moves the named ones under their panels, which only works while
    // they are still active roots that Find can see, and it makes hiding a panel hide them too.
    Camera.main = Child("Camera", null).AddComponent<Camera>();
    var menu = Child("MenuController", null).AddComponent<MenuController>();
    Fill(menu, null);
    Place(menu.DatabasePanel, "searchText", "rowContainer", "currentPatientText", "startExamButton", "deletePatientButton");
    Place(menu.SettingsPanel, "resolutionXInput", "resolutionYInput", "autoResolutionText", "diagonalInput", "distanceInput", "largeCliche", "timeMultiplierSlider", "timeMultiplierText", "settingsSavedText");
    Place(menu.seOverlay, "sePatientNameInput", "sePatientIDInput", "seEyeOS", "seEyeOD");
    Button("Database", null, () => menu.OpenPanel(1));
    Button("Settings", null, () => menu.OpenPanel(2));
    Button("Exit", null, menu.Exit);
    Button("Search", menu.DatabasePanel, menu.Search);
    Button("NewExam", menu.DatabasePanel, () => menu.ShowExamWindow(true));
    // These two buttons come from Fill, so their listeners are added here rather than through
    // Button. They start unusable, and the tests expect selecting a patient to enable them.
    menu.startExamButton.onClick.AddListener(() => menu.ShowExamWindow(false));
    menu.deletePatientButton.onClick.AddListener(menu.DeleteCurrentPatient);
    menu.startExamButton.interactable = false;
    menu.deletePatientButton.interactable = false;
    Button("StartExam", menu.seOverlay, menu.StartExam);
    Button("SaveSettings", menu.SettingsPanel, menu.SaveSettings);
    Closer(menu.SettingsWarningPanel, "WarningClose");
    Closer(menu.seOverlay, "seClose");
    menu.SettingsWarningPanel.AddComponent<SettingWarningWindow>();
    menu.SettingsWarningPanel.AddComponent<Text>().text = "Не заданы настройки экрана";
    menu.settingsSavedText.AddComponent<Text>().text = "Настройки сохранены";
    // The left eye is the default; the exam test expects OS in the stored record.
    menu.seEyeOS.isOn = true;
    menu.timeMultiplierSlider.onValueChanged.AddListener(menu.SetLineTime);
    // The row template is taken out of the scene, so it is neither shown, found nor run. Its
    // PatientRow fields are made as children of it, so Instantiate copies them with each row and
    // points the copy's fields at those copies.
    Player.roots.Remove(menu.rowPrefab);
    menu.rowPrefab.AddComponent<Button>();
    Fill(menu.rowPrefab.AddComponent<PatientRow>(), menu.rowPrefab);
    // Hiding comes last because Place finds objects by name only while they are active.
    foreach (GameObject hidden in new[] { menu.SettingsPanel, menu.seOverlay, menu.settingsSavedText, menu.SettingsWarningPanel })
    {
      hidden.SetActive(false);
    }
  }

  static void MainScene()
  {
    Camera.main = Child("Camera", null).AddComponent<Camera>();
    var exam = Child("ExamController", null).AddComponent<ExamController>();
    Fill(exam, null);
    Fill(exam.dotsScript, exam.dotsScript.gameObject);
    exam.dotsScript.centerDot.AddComponent<SpriteRenderer>();
    // Opacity stays 1 up to a curve time of 1 and falls to 0 by 2.
    exam.dotsScript.opacityCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1), new Keyframe(2, 0));
    Place(exam.endWindow, "vResultText", "hResultText");
    exam.vResultText.text = "По вертикали: ";
    exam.hResultText.text = "По горизонтали: ";
    Button("BackToMenu", exam.endWindow, exam.BackToMenu);
    exam.endWindow.SetActive(false);
    var crosshair = Child("Crosshair", null).AddComponent<CrosshairScript>();
    crosshair.crosshairEdges = Enumerable.Range(0, 4).Select(i => Child("Edge " + i, crosshair.gameObject).transform).ToArray();
  }

  static void Calibration()
  {
    Camera.main = Child("Camera", null).AddComponent<Camera>();
    var calibration = Child("DotsSettings", null).AddComponent<DotsSettings>();
    Fill(calibration, null);
    calibration.dotsTransforms = Enumerable.Range(0, 3).Select(i => Child("Dot " + i, calibration.gameObject).transform).ToArray();
    foreach (Transform dot in calibration.dotsTransforms)
    {
      dot.gameObject.AddComponent<SpriteRenderer>();
    }
  }

  static GameObject Child(string name, GameObject parent)
  {
    // A new GameObject registers itself as a scene root; setting a parent moves it out of the
    // roots and into the parent's children.
    var g = new GameObject(name);
    if (parent != null)
    {
      g.transform.parent = parent.transform;
    }
    return g;
  }

  // Gives each public field of a script that holds a scene object an object of its own, named after the field.
  static void Fill(MonoBehaviour script, GameObject parent)
  {
    // Only public fields are set, and each call makes new objects even where a field already holds
    // one.
    foreach (FieldInfo field in script.GetType().GetFields())
    {
      if (field.FieldType == typeof(GameObject))
      {
        field.SetValue(script, Child(field.Name, parent));
      }
      else if (field.FieldType.IsSubclassOf(typeof(Component)))
      {
        field.SetValue(script, Child(field.Name, parent).AddComponent(field.FieldType));
      }
    }
  }

  static void Place(GameObject panel, params string[] names)
  {
    foreach (string name in names)
    {
      // A name that no active object has makes Find return null, and this line then throws.
      GameObject.Find(name).transform.parent = panel.transform;
    }
  }

  static void Button(string name, GameObject parent, UnityAction action)
  {
    Child(name, parent).AddComponent<Button>().onClick.AddListener(action);
  }

  static void Closer(GameObject panel, string name)
  {
    var close = Child(name, panel).AddComponent<CloseScript>();
    close.target = panel;
    close.gameObject.AddComponent<Button>().onClick.AddListener(close.Close);
  }
}
