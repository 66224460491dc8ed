/*
 * Reads and writes the patient list as Patients.csv under Application.dataPath, one patient per
 * line with fields name, id, date, eye, result; LoadFile and SaveFile must keep that field order
 * in step.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

public class CSV : MonoBehaviour
{
  FileStream file;

  public void LoadFile(out List<patient> patientsList)
  {
    patientsList = new List<patient>();
    // OpenOrCreate makes a missing file produce an empty list instead of an exception.
    file = File.Open(getPath(), FileMode.OpenOrCreate, FileAccess.ReadWrite);
    StreamReader stringReader = new StreamReader(file);
    while (!stringReader.EndOfStream)
    {
      string[] dataLine = stringReader.ReadLine().Split(',');
      patientsList.Add(new patient(dataLine[0], dataLine[1], dataLine[2], dataLine[3], dataLine[4]));
    }
    stringReader.Close();
  }

  public void SaveFile(List<patient> patientsList)
  {
    // Passing false overwrites the file, so every save rewrites the whole list.
    StreamWriter stream = new StreamWriter(getPath(), false);
    for (int i = 0; i < patientsList.Count; i++)
    {
      string line = patientsList[i].name + ",";
      line += patientsList[i].id + ",";
      line += patientsList[i].date + ",";
      line += patientsList[i].eye + ",";
      line += patientsList[i].result;
      stream.WriteLine(line);
    }
    stream.Flush();
    stream.Close();
  }

  private string getPath()
  {
    return Application.dataPath + "/Patients.csv";
  }
}
