/*
 * Drives the whole program through Host by typing lines into the menu, exam and settings scenes,
 * then checks the printed screen, Patients.csv and the Settings statics. Begin gives each test a
 * fresh folder and patient file and starts the menu. Run feeds lines and keeps only the last
 * screen. Restart starts a scene again over the same folder, so saved prefs and the file carry
 * over. Tests run one at a time because Player, Application.dataPath and the scripts' statics are
 * shared.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job as typed into the host, in a fresh Application.dataPath; the scripts' static state is set back as a new start has it.
public class JobTests
{
  /// <summary>
  /// Rows of Patients.csv: name, ID, date, eye, then the vertical and horizontal results.
  /// </summary>
  static readonly string[] patients = { "Иванов Иван,1,01.02.2026,OS,0.52 0.61", "Петрова Анна,17,03.04.2026,OD,1.10 0.95", "Сидоров Пётр,25,05.06.2026,OS,0.80 0.70" };
  /// <summary>
  /// Enters valid screen settings, saves them and goes back to the database panel.
  /// </summary>
  static readonly string[] configure = { "click Settings", "type resolutionXInput 1920", "type resolutionYInput 1080", "type diagonalInput 24", "type distanceInput 60", "click SaveSettings", "click Database" };

  static string Begin(params string[] csv)
  {
    Application.dataPath = Directory.CreateTempSubdirectory().FullName;
    File.WriteAllLines(Application.dataPath + "/Patients.csv", csv);
    CurrentPatientData.result = null;
    Settings.resolutionX = Settings.resolutionY = Settings.largeCliche = 1;
    Settings.screenDiagonal = Settings.viewerDistance = Settings.lineTimeMultiplier = 1;
    return Restart("Menu");
  }

  static string Restart(string scene)
  {
    Host.Start(scene);
    return Host.Step("");
  }

  static string Run(params string[] lines)
  {
    string screen = "";
    foreach (string line in lines)
    {
      screen = Host.Step(line);
    }
    return screen;
  }

  /// <summary>
  /// Reads the number just after a literal prefix, with either decimal mark: "spacing 0.2500" gives
  /// 0.25. A prefix missing from the screen leaves an empty match, and float.Parse throws.
  /// </summary>
  static float Number(string screen, string before)
  {
    return float.Parse(Regex.Match(screen, Regex.Escape(before) + @"(-?\d+([.,]\d+)?)").Groups[1].Value);
  }

  static string Database()
  {
    return File.ReadAllText(Application.dataPath + "/Patients.csv");
  }

  // UnitsPerDegree worked out from the saved settings: 1920 x 1080, 24", 60 cm, 1080 pixels over an orthographic size of 5.
  static double Units(double degrees)
  {
    // For 1 degree, 60 cm times tan 1° is 1.047 cm. A 2202.9-pixel diagonal over 24 inches and
    // 2.54 gives 36.14 pixels per cm, so 37.85 pixels, and at 108 pixels per unit that is 0.3504
    // units.
    return 60 * Math.Tan(degrees * Math.PI / 180) * Math.Sqrt(1920 * 1920 + 1080 * 1080) / 24 / 2.54 / (1080 / 2.0 / 5);
  }

  [Fact]
  public void StartListsPatientsAndWarnsUntilSettingsAreSaved()
  {
    string screen = Begin(patients);
    Assert.Contains("patient: Иванов Иван", screen);
    Assert.Contains("SettingsWarningPanel: ", screen);
    Run(configure);
    Assert.DoesNotContain("SettingsWarningPanel", Restart("Menu"));
  }

  [Fact]
  public void SearchByNameInAnyCaseAndById()
  {
    Begin(patients);
    string screen = Run("type searchText иВАН", "click Search");
    Assert.Contains("Иванов", screen);
    Assert.DoesNotContain("Петрова", screen);
    screen = Run("type searchText 1", "click Search");
    Assert.Contains("Иванов", screen);
    Assert.Contains("Петрова", screen);
    Assert.DoesNotContain("Сидоров", screen);
    Assert.Contains("Сидоров", Run("type searchText", "click Search"));
  }

  [Fact]
  public void SelectAndDeleteAPatient()
  {
    Begin(patients);
    // Patient1 is expected to be the second row. Deleting it clears the selection and rewrites the
    // file.
    string screen = Run("click Patient1");
    Assert.Contains("currentPatientText: Петрова Анна", screen);
    Assert.Contains("startExamButton: button\n", screen);
    screen = Run("click deletePatientButton");
    Assert.DoesNotContain("patient: Петрова", screen);
    Assert.Contains("deletePatientButton: button, off", screen);
    Assert.DoesNotContain("Петрова", Database());
    Assert.Contains("Сидоров", Database());
  }

  [Fact]
  public void ExamDialogIsFilledForTheSelectedPatientOnly()
  {
    Begin(patients);
    string screen = Run("click Patient0", "click startExamButton");
    Assert.Contains("sePatientNameInput: [Иванов Иван]", screen);
    Assert.Contains("sePatientIDInput: [1]", screen);
    Assert.DoesNotContain("sePatientNameInput", Run("click seClose"));
    screen = Run("click NewExam");
    Assert.Contains("sePatientNameInput: []", screen);
    Assert.Contains("sePatientIDInput: []", screen);
  }

  [Fact]
  public void ExamNarrowsBothAxesAndStoresTheResult()
  {
    Begin();
    Run(configure);
    string screen = Run("click Settings", "slide timeMultiplierSlider 100", "click Database", "click NewExam", "type sePatientNameInput Петров Пётр", "type sePatientIDInput 42", "click StartExam");
    Assert.Contains("dots: ", screen);
    Assert.Contains(" vertical,", screen);
    float angle = Number(screen, "Угол: ");
    // Sleeping 250 ms makes the next frame's deltaTime about a quarter second, which the test
    // expects to fade the dots fully; Space brings them back.
    Thread.Sleep(250);
    Assert.Equal(0, Number(Run(""), "opacity "));
    Assert.Equal(1, Number(Run("key Space"), "opacity "));
    string horizontal = Run("key LeftArrow");
    Assert.Contains(" horizontal,", horizontal);
    // The vertical result shown after the switch should match the starting angle within 0.006.
    Assert.Equal(angle, Number(horizontal, "вертикальные ["), 0.006);
    screen = Run("key RightArrow");
    Assert.Contains(" vertical,", screen);
    Assert.Equal(Units(Number(screen, "горизонтальные [0.20 ; ")), Number(horizontal, "spacing "), 0.003);
    for (int i = 0; i < 200 && !screen.Contains("BackToMenu"); i++)
    {
      screen = Run("key LeftArrow");
    }
    string result = Regex.Match(screen, @"По вертикали: (\S+)").Groups[1].Value + " " + Regex.Match(screen, @"По горизонтали: (\S+)").Groups[1].Value;
    Assert.Matches(@"^\d\.\d\d \d\.\d\d$", result);
    screen = Run("click BackToMenu");
    Assert.Contains("patient: Петров Пётр", screen);
    Assert.Contains("result: " + result, screen);
    // The date is today's in the current culture's short form.
    Assert.Contains("Петров Пётр,42," + DateTime.Today.ToShortDateString() + ",OS," + result, Database());
  }

  [Fact]
  public void SettingsAreStoredWhenTheyAreNumbers()
  {
    Begin();
    // 10x80 is not a number, so Y is expected to stay unset and the warning to show after a
    // restart. 500 on the slider reads 500 ms and is stored as 0.5.
    string screen = Run("click Settings", "type resolutionXInput 1920", "type resolutionYInput 10x80", "type diagonalInput 24", "type distanceInput 60", "toggle largeCliche", "slide timeMultiplierSlider 500", "click SaveSettings");
    Assert.Contains("timeMultiplierText: 500 мс", screen);
    Assert.Contains("settingsSavedText: ", screen);
    Assert.Equal(0.5f, Settings.lineTimeMultiplier);
    Restart("Menu");
    screen = Run("click Settings");
    Assert.Contains("resolutionXInput: [1920]", screen);
    Assert.Contains("resolutionYInput: []", screen);
    Assert.Contains("diagonalInput: [24]", screen);
    Assert.Contains("distanceInput: [60]", screen);
    Assert.Contains("largeCliche: on", screen);
    Assert.Contains("SettingsWarningPanel: ", screen);
  }

  [Fact]
  public void SizesOnScreenFollowTheSavedSettings()
  {
    Begin();
    Assert.Contains("Угол: ", Run("click NewExam", "click StartExam"));
    Restart("Menu");
    Run(configure);
    string screen = Run("click NewExam", "click StartExam");
    Assert.Equal(Units(Number(screen, "Угол: ")), Number(screen, "spacing "), 3);
    // The first crosshair edge's x should sit one degree left of centre, or two with largeCliche
    // on.
    Assert.Equal(-Units(1), Number(screen, "crosshair: "), 3);
    Restart("Menu");
    Run("click Settings", "toggle largeCliche", "click SaveSettings", "click Database");
    screen = Run("click NewExam", "click StartExam");
    Assert.Equal(-Units(2), Number(screen, "crosshair: "), 3);
    // The DotsSettings scene should show the 2202.9-pixel diagonal over 22, printed as 100.13.
    Assert.Contains("resolutionText: " + (Math.Sqrt(1920 * 1920 + 1080 * 1080) / 22).ToString("0.00"), Restart("DotsSettings"));
  }
}
