/*
 * Checks that CSV.SaveFile followed by CSV.LoadFile, in a fresh temporary Application.dataPath,
 * gives back an equal list of patient records, Cyrillic names included.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class CsvTests
{
  [Fact]
  public void SavedPatientsLoadBackWithAllFields()
  {
    Application.dataPath = Directory.CreateTempSubdirectory().FullName;
    var csv = new GameObject("csv").AddComponent<CSV>();
    var saved = new List<patient>
    {
      new patient("Иванов Иван", "1", "01.02.2026", "OS", "0.52 0.61"),
      new patient("Петрова Анна", "17", "03.04.2026", "OD", "1.10 0.95")
    };
    csv.SaveFile(saved);
    csv.LoadFile(out List<patient> loaded);
    Assert.Equal(saved, loaded);
  }
}
